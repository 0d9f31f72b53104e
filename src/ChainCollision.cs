/*
 * Ends a chain shot when its trigger touches anything, and splits any ball it touches.
 */
using UnityEngine;

public class ChainCollision : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        Chain.IsFired = false;

        if (col.tag == "Ball")
        {
            FindObjectOfType<AudioManager>().play("BallWall");

            col.GetComponent<Ball>().Split();
        }
    }
}
