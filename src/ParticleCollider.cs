/*
 * Splits any ball hit by this object's particles and plays the wall sound.
 */
using UnityEngine;

public class ParticleCollider : MonoBehaviour
{
    void OnParticleCollision(GameObject other)
    {
        if (other.tag == "Ball")
        {
            FindObjectOfType<AudioManager>().play("BallWall");

            other.GetComponent<Ball>().Split();
        }
    }
}
