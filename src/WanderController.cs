using UnityEngine;

public class WanderController : MonoBehaviour
{
    [SerializeField]
    private float speed;
    private Rigidbody2D rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Set every frame, so collisions never change the horizontal speed for long.
        rb.velocity = Vector2.right * speed;
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if(other.tag == "BottomWall"){
            speed*=-1;
            // Negating the x scale mirrors the sprite, whatever the speed.
            transform.localScale += Vector3.right*(-2*transform.localScale.x);
        }
    }
}
