using UnityEngine;

// attach this script to the chain prefab - the chain is initalised as a parent object and its child
// belongs to the rope
public class Chain : MonoBehaviour
{
    public Transform player;

    /// <summary>
    /// Static so ChainCollision can stop the chain without a reference.
    /// </summary>
    public static bool IsFired; // static variable ties all instances of the class

    // laser
    private bool fireLaser;

    public GameObject laser;

    public float speed = 2;
    
    // Start is called before the first frame update
    void Start()
    {
        IsFired = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Player.isDead)
        {
            if (!Player.enablePs)
            {
                if (IsFired)
                {
                    // The chain grows upward while fired. With speed 2, its height scale rises 2
                    // per second.
                    transform.localScale += Vector3.up * Time.deltaTime * speed;
                }

                else
                {
                    // When idle, the chain follows the player at zero height, so it stays
                    // invisible.
                    transform.position = player.transform.position;

                    transform.localScale = new Vector3(1, 0, 1);
                }
            }

            else
            {
                if (fireLaser)
                {
                    // Laser mode spawns one laser per tap and removes it after 2 seconds.
                    GameObject l = Instantiate(laser, player.position, Quaternion.identity);

                    Destroy(l, 2);

                    fireLaser = false;
                }
            }
        }
    }

    /// <summary>
    /// In laser mode this only sets a flag, and the next Update spawns the laser.
    /// </summary>
    public void androidClick()
    {
        if (!Player.enablePs)
        {
            IsFired = true;
        }

        else
        {
            fireLaser = true;
        }
    }
}
