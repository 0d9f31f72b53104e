using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EasyMobile;

/// <summary>
/// Player paddle: follows horizontal drag, advances levels when no balls remain, turns eggs into
/// wood and iron shields, and runs the death sequence.
/// </summary>
public class Player : MonoBehaviour
{
    [SerializeField]
    private Text t;

    /// <summary>
    /// Static, so it outlives a scene load; StartScreen.loadLevel clears it before "MainLevel"
    /// loads.
    /// </summary>
    public static bool isDead = false;
    public Rigidbody2D rb;

    private bool nextLevel;//to signal completion of a level
    private bool nextToNextLevel;
    [SerializeField]
    private GameObject partition;
    public GameObject player2;//to spawn clone
    public GameObject ball;

    public float speed = 4f;
    private float pressStartX;
    private float diff;
    [SerializeField]
    private Canvas gamePlayCanvas;
    [SerializeField]
    private Canvas gameOverCanvas;
    [SerializeField]
    private GameObject deathEffects;
    [SerializeField]
    private Text currentScoreUI;
    [SerializeField]
    private Text highScoreUI;
    public static bool enablePs;//also refer Cappy.cs
    public static bool changeBonusTimerChanger;
    private int currentLevel = 1;

    [SerializeField]
    private Slider bonusTimerSlider;
    [SerializeField]
    private Text eggCountUI;
    [SerializeField]
    private Image eggFillUI;
    private float eggFillAmount;

    [SerializeField]
    public static int eggCount;
    /// <summary>
    /// The first flag of each pair makes Update start that power-up coroutine once. The shield flag
    /// keeps the shield up until the next ball hit uses it.
    /// </summary>
    bool startWoodPowerUp;
    bool woodShield;

    bool startIronPowerUp;
    bool ironShield;
    private float slowFactor = 10f;

    [SerializeField]
    private Material defaultMaterial;
    [SerializeField]
    private Material woodPlayer;
    [SerializeField]
    private Material ironPlayer;

    [SerializeField]
    private GameObject woodSpawnPS;
    [SerializeField]
    private GameObject ironSpawnPS;


    //to run once at very beginning of game
    void Start()
    {
        // Statics keep their values across scene reloads, so each game resets them here.
        eggCount = 0;
        enablePs = false;
        Ball.currentScore = 0;
        GameManager.ballCount = 0;
        eggFillUI.fillAmount = 0f;
        // Five eggs at 0.20 each fill the bar just as wood mode turns on.
        eggFillAmount = 0.20f;
    }

    void Update()
    {
        if(!isDead){
            // A press can begin in a frame with no physics tick, so its origin is read here too.
            if(Input.GetButtonDown("Fire1")){
                pressStartX = Input.mousePosition.x;
            }
            t.text = GameManager.ballCount.ToString();
            // Only levels 1 and 2 lead on; once the level is 3, an empty field changes nothing.
            if(GameManager.ballCount == 0 && currentLevel == 1){
                nextLevel = true;
            }else if(GameManager.ballCount == 0 && currentLevel == 2){
                nextToNextLevel = true;
            }

            // The coroutine clears its flag before its first yield, so it starts only once.
            if(startWoodPowerUp == true){
                StartCoroutine(powerUp());
            }
            if(startIronPowerUp == true){
                StartCoroutine(powerUp2());
            }
        }
        
    }

    void FixedUpdate()
    {
        if(!isDead){
            // The horizontal step per physics tick is limited to ±2 units.
            rb.MovePosition(rb.position + new Vector2(Mathf.Clamp(handleInput(),-2f,2f), 0));
            if(nextLevel){
                Debug.Log("next level called");
                
                // The flag is cleared before setup so the stage is built once.
                nextLevel = false;
                prepareNextLevel();
            }else if(nextToNextLevel){
                nextToNextLevel = false;
                prepareNextToNextLevel();
            }
        }
        
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.collider.tag == "Ball"){
            FindObjectOfType<AudioManager>().play("Hit");
            // A wood shield takes one hit and returns to the default look. Iron takes one hit and
            // drops to wood. With no shield, the player dies.
            if(woodShield == true){
                woodShield = false;
                gameObject.GetComponent<SpriteRenderer>().material = defaultMaterial;
            }else if(ironShield == true){
                gameObject.GetComponent<SpriteRenderer>().material = woodPlayer;//when iron ends , after hit revert to wood
                // Update starts powerUp again, so the drop to wood also gets the slow-motion
                // burst.
                startWoodPowerUp = true;//at the same time turn wood on
                woodShield = true;//wood fades on collision as well 
                ironShield = false;
            }else if(!isDead && (!woodShield || !ironShield)){
                StartCoroutine(die());
            }
        }
        
        if(col.collider.tag == "Bonus"){
            FindObjectOfType<AudioManager>().play("Bonus");
            Ball.currentScore += 2;
            GameObject.Find("CurrentScore").GetComponent<Text>().text = Ball.currentScore.ToString();
            Destroy(col.gameObject);
        }
        if(col.collider.tag == "Egg"){
            //incrementing egg count
            eggCount+=1;
            eggCountUI.text = eggCount.ToString();
            eggFillUI.fillAmount += eggFillAmount;
            // The fifth egg still adds 0.20; the smaller step applies from the sixth egg.
            if(eggCount == 5){
                eggFillAmount = 0.08f;
                startWoodPowerUp = true;//enables power up wood mode
                woodShield = true;//enables fading of power up mode into player on collsion
            }
            else if(eggCount == 12){
                startWoodPowerUp = false;
                woodShield = false;
                startIronPowerUp = true;//enables power up iron mode
                ironShield = true;//enables fading of power up mode into player on collsion
                // The count restarts after iron, so wood comes again at five more eggs.
                eggCount = 0;
                eggCountUI.text = eggCount.ToString();
            }
            

            Destroy(col.collider.gameObject);
            enablePs = true;//activate both the particle systems
            bonusTimerSlider.gameObject.SetActive(true);
            changeBonusTimerChanger = true;//so that update in cappy can run
            // Each egg starts its own 5-second timer.
            StartCoroutine(downGrade());
        }
    }

    void prepareNextLevel(){
        currentLevel = 2;
        Instantiate(partition);
        // The paddle moves to the left half and the clone takes the right, both on the same row.
        Instantiate(player2,new Vector2(3f,-4.37f),Quaternion.identity);
        rb.position = new Vector2(-3f,-4.37f);
        Instantiate(ball,new Vector2(-3f,1.75f),Quaternion.identity);
        Instantiate(ball,new Vector2(3f,1.75f),Quaternion.identity);
    }

    void prepareNextToNextLevel(){
        currentLevel = 3;
        // The two partitions sit 2 units either side of the prefab's own position.
        Instantiate(partition,partition.transform.position + Vector3.right*-2f,Quaternion.identity);
        Instantiate(partition,partition.transform.position + Vector3.right*2f,Quaternion.identity);
        Instantiate(player2,new Vector2(3f,-4.37f),Quaternion.identity);
        Instantiate(player2,new Vector2(-3f,-4.37f),Quaternion.identity);
        rb.position = new Vector2(0f,-4.37f);
        Instantiate(ball,new Vector2(-3f,1.75f),Quaternion.identity);
        Instantiate(ball,new Vector2(0f,1.75f),Quaternion.identity);
        Instantiate(ball,new Vector2(3f,1.75f),Quaternion.identity);
    }

    /// <summary>
    /// Returns the drag from where the press began, in pixels, scaled by the tick. A 100 px drag at
    /// 0.02 s gives 2 units, the clamp limit.
    /// </summary>
    float handleInput(){
        
        if(Input.GetButtonDown("Fire1")){
            pressStartX = Input.mousePosition.x;
        }

        if(Input.GetButton("Fire1")){
            diff = Input.mousePosition.x - pressStartX;
            return  diff * Time.fixedDeltaTime;
        }
        return 0f;
        
    }

    IEnumerator powerUp(){
        GameObject go = Instantiate(woodSpawnPS,transform.position,Quaternion.identity);
        Time.timeScale = 0.2f;
        // Physics steps shrink by the same factor so they keep their real-time rate. Each divide
        // must be matched by the multiply after the wait.
        Time.fixedDeltaTime /= 5f;
        startWoodPowerUp=false;//this is so update doesnt invoke repeatedly
        Destroy(go,2f);

        
        // The wait runs on scaled time: 0.6 s at 0.2 scale is about 3 s real.
        yield return new WaitForSeconds(0.6f);

        Time.timeScale = 1f;
        Time.fixedDeltaTime *= 5f;
        gameObject.GetComponent<SpriteRenderer>().material = woodPlayer;
    }
    IEnumerator powerUp2(){
        Time.timeScale = 0.2f;
        Time.fixedDeltaTime /= 5f;
        Instantiate(ironSpawnPS,transform.position,Quaternion.identity);
        startIronPowerUp=false;//this is so update doesnt invoke repeatedly
       

        yield return new WaitForSeconds(0.6f);
        Time.timeScale = 1f;
        Time.fixedDeltaTime *= 5f;
        gameObject.GetComponent<SpriteRenderer>().material = ironPlayer;
    }


    IEnumerator downGrade(){ //after collecting an egg return to default state after 5 sec
        yield return new WaitForSeconds(5f);
        enablePs = false;
    }

    IEnumerator die(){
        // Set first so Update and FixedUpdate stop moving and checking levels.
        Player.isDead = true;
        Time.timeScale = 1f/slowFactor;
        Time.fixedDeltaTime /= slowFactor;

        //slow down time, spawn effects
        yield return new WaitForSeconds(2f/slowFactor);
        Time.timeScale = 1f;
        Time.fixedDeltaTime *= slowFactor;
        Instantiate(deathEffects,transform.position,Quaternion.identity);
        FindObjectOfType<AudioManager>().play("GameOver");
        // There are no yields after this, so the rest runs before the object goes.
        Destroy(gameObject,0.2f);
        currentScoreUI.text = PlayerPrefs.GetInt("currentScore",0).ToString();
        highScoreUI.text = PlayerPrefs.GetInt("highScore",0).ToString();
        gamePlayCanvas.gameObject.SetActive(false);
        gameOverCanvas.gameObject.SetActive(true);
        AdManager.ShowInterstitialAd();
        
    }
}
