using UnityEngine;

public class CrackWall : MonoBehaviour
{

    // using a serializefield here allows check in game engines instead of only here in code

    [SerializeField]
    private GameObject wallParticles;

    GameObject GO;

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Ball")
        {
            // Particles spawn at the ball's position, not the contact point, and are removed after
            // 4 seconds.
            GO = Instantiate(wallParticles, other.transform.position, Quaternion.identity);

            Destroy(GO, 4f);
        }
    }

}
