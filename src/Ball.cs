using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// The parent ball sets this right after Instantiate, before this ball's Start applies it. The
    /// first ball keeps zero.
    /// </summary>
    private Vector2 startForce;

    public GameObject nextBall;

    public Rigidbody2D rb;

    public static int currentScore = 0;

    // Start is called before the first frame update
    void Start()
    {
        GameManager.ballCount++;

        rb.AddForce(startForce, ForceMode2D.Impulse);
    }

    public void Split()
    {
        // The smallest ball has no nextBall, so it just disappears.
        if (nextBall != null)
        {
            // The children sit a quarter unit apart. Forces (2,5) and (-2,5) push them apart and
            // upward.
            GameObject ball1 = Instantiate(nextBall, rb.position + Vector2.right / 4, Quaternion.identity);

            GameObject ball2 = Instantiate(nextBall, rb.position + Vector2.left / 4, Quaternion.identity);

            ball1.GetComponent<Ball>().startForce = new Vector2(2, 5);

            ball2.GetComponent<Ball>().startForce = new Vector2(-2, 5);
        }

        // scoring logic
        // now whenever we divide a ball into two - displays on to the score
        currentScore += 1;

        GameObject.Find("CurrentScore").GetComponent<Text>().text = currentScore.ToString();

        PlayerPrefs.SetInt("currentScore", currentScore);

        // highscore only when the currentscore is larger than the current highscore
        if (PlayerPrefs.GetInt("highScore", 0) < currentScore)
        {
            PlayerPrefs.SetInt("highScore", currentScore);
        }

        // This balances the increment in Start.
        GameManager.ballCount--;

        Destroy(gameObject);
    }
}
