/*
 * Runs the level loop: spawns the first ball, drops a random bonus from the spaceship every few
 * seconds, brings in a bird 15 seconds after the last one is gone, and counts down the bonus
 * slider while Player's bonus flag is set. Pause and play switch the time scale and a bottom
 * banner ad. The static birdiePresent and ballCount are shared with Egg and Ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using EasyMobile;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Time.time at which the next bonus drops; the first comes after 5 seconds.
    /// </summary>
    private float waitTime = 5f;

    // time amount for switching canvas group text from one canvas group to another
    private float depreciateTime = 5f;
    
    [SerializeField]
    private Text status;

    [SerializeField]
    private GameObject redBall;

    [SerializeField]
    private Transform spaceship;

    [SerializeField]
    private GameObject[] bonuses;

    private int randomTime;

    [SerializeField]
    private Button btn;

    [SerializeField]
    private Slider bonusTimerSlider;

    [SerializeField]
    private Text sliderText;

    [SerializeField]
    private GameObject birdie;

    [SerializeField]
    public static bool birdiePresent;

    [SerializeField]
    private Text scoreUI;

    public static int ballCount = 0;

    // Start is called before the first frame update
    void Start()
    {
        birdiePresent = false;

        GameObject ball = Instantiate(redBall);

        ball.GetComponent<Rigidbody2D>().AddForce(new Vector2(3, 0), ForceMode2D.Impulse);
    }

    // Update is called once per frame
    void Update()
    {
        // bringBirdie sets birdiePresent before its first yield, so only one coroutine starts each
        // time the bird is absent.
        if (!birdiePresent)
        {
            StartCoroutine(bringBirdie());
        }
        

        if (Time.time > waitTime)
        {
            // Integer Random.Range excludes its maximum, so the gap is 6 to 14 seconds; for
            // example, a drop at 5 s with a roll of 9 schedules the next drop at 14 s.
            randomTime = Random.Range(6, 15);

            GameObject go = Instantiate(bonuses[Random.Range(0, bonuses.Length)], spaceship.position, Quaternion.identity);

            Destroy(go, 6);

            waitTime = Time.time + randomTime;
        }

        // Counts down from 5 while the bonus is active, and the slider text shows the remaining
        // seconds to one decimal.
        if (Player.changeBonusTimerChanger && (bonusTimerSlider.value != 0))
        {
            depreciateTime -= Time.deltaTime; // while playing the change bonus feature - the timer will start depreciating till it reaches 0

            bonusTimerSlider.value = depreciateTime;

            sliderText.text = depreciateTime.ToString("0.0");
        }

        else if (bonusTimerSlider.value <= 0)
        {
            // Once the slider reaches 0 or less, restore 5 seconds, clear the bonus flag and hide
            // the slider.
            bonusTimerSlider.value = 5;

            depreciateTime = 5;

            Player.changeBonusTimerChanger = false;

            bonusTimerSlider.gameObject.SetActive(false);
        }
    }

    private IEnumerator bringBirdie()
    {
        birdiePresent = true;     

        yield return new WaitForSeconds(15);

        Instantiate(birdie, new Vector2(-7, 2), Quaternion.identity);
    }

    public void loadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    public void pause()
    {
        // A zero time scale halts physics and WaitForSeconds timers until play restores it to 1.
        Time.timeScale = 0;

        scoreUI.text = Ball.currentScore.ToString();

        if (!AdManager.IsShowingBannerAd())
        {
            AdManager.ShowBannerAd(BannerAdPosition.Bottom, BannerAdSize.Banner); // ad placed in the bottom
        }
    }

    public void play()
    {
        Time.timeScale = 1;

        // when we game again - first banner is hidden 
        if (AdManager.IsShowingBannerAd())
        {
            AdManager.HideBannerAd();
        }
    }

    public void adBonus()
    {
        status.enabled = true;

        status.text = "Ad Bonus Feature will arrive soon!";

        StartCoroutine(waitforSomeTime());
    }

    public void quit()
    {
        Application.Quit();
    }

    IEnumerator waitforSomeTime()
    {
        yield return new WaitForSeconds(2);

        status.enabled = false;
    }
}
