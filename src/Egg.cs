/*
 * When a ball hits, the bird cries, drops loose from its spring, sheds feathers and is removed
 * after four seconds.
 */
using UnityEngine;

public class Egg : MonoBehaviour
{
    [SerializeField]
    private GameObject feathers;

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.tag == "Ball")
        {
            FindObjectOfType<AudioManager>().play("CrowCry");

            GetComponent<SpringJoint2D>().enabled = false;

            GameObject feather = Instantiate(feathers, gameObject.transform.position, Quaternion.identity);

            Destroy(feather, 1);

            // Clearing this lets GameManager start its timer for the next bird.
            GameManager.birdiePresent = false;

            Destroy(gameObject.transform.parent.transform.gameObject, 4);
        }
    }
}
