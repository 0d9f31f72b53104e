/*
 * Runs the start menu: kicks each decorative ball once with a random impulse, pulses the start
 * button and spins the settings button every physics step, and offers handlers to load a scene,
 * set mixer volume and quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class StartScreen : MonoBehaviour{
    [SerializeField]
    private GameObject[] balls;
    [SerializeField]
    private Button startButton;
    private float speed;
    private float waitTime;
    private Vector3 theScale;
    [SerializeField]
    private Button settingsButton;
    [SerializeField]
    private AudioMixer audioMixer;

    void Start()
    {
        speed = 0.3f;
        waitTime = 0.5f;
        foreach(var b in balls){
            b.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-5f,5f),Random.Range(-5f,5f)),ForceMode2D.Impulse);
        }
       
    }

    void FixedUpdate()
    {
        // Every half second of game time the sign flips, so the button grows, then shrinks, by
        // about 0.3 × 0.5 = 0.15 per half second.
        if(Time.time > waitTime){
            speed*=-1;
            waitTime = Time.time + 0.5f;
        }

        theScale = startButton.transform.localScale + new Vector3(speed,speed,0) * Time.fixedDeltaTime;
        startButton.transform.localScale = theScale;
        settingsButton.transform.Rotate(0,0,Time.deltaTime * 40f);
    }

    public void loadLevel(string levelName){
        if(levelName == "MainLevel"){
            // Clears the static death flag that gates Player's Update and FixedUpdate, so the
            // player in the new game can move.
            Player.isDead = false;//start game
        }
        SceneManager.LoadScene(levelName);
    }

    public void setVolume(float volume){
        audioMixer.SetFloat("VolumeVolume",volume);
    }

    public void quit(){
        Application.Quit();
    }
    
}
