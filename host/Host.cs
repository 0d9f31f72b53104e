// The start: builds the game's two scenes from src's scripts on the engine stand-in, with blank
// placeholder art, then reads a player's commands, one a line, and runs frames until input ends or the
// game quits.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Seconds per frame. It equals the fixed step that Engine.Reset sets, so at time scale 1 each
    /// frame runs exactly one FixedUpdate, because 0.02 accumulated reaches 0.02 - 1e-6. At scale
    /// 0.2 it takes five frames.
    /// </summary>
    private const float Step = 0.02f;

    /// <summary>
    /// Made once per process and handed to both scenes, so StartScreen and AudioManager set volume
    /// on the same object, which survives Boot and every scene load.
    /// </summary>
    private static readonly AudioMixer mixer = new AudioMixer { name = "Mixer" };

    public static void Main()
    {
        Boot();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                // An exception from one command is printed as a cannot line and the loop goes on.
                // A missing word, a number that does not parse or an object not found ends only
                // that command.
                Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine($"cannot {line}: {e.Message}");
            }
        }
    }

    /// <summary>
    /// Starts a run afresh on the start screen.
    /// </summary>
    public static void Boot()
    {
        // Invariant culture makes float.Parse read 0.5 with a dot and makes vectors print with
        // dots, whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Engine.scenes["StartScreen"] = BuildStartScreen;
        Engine.scenes["MainLevel"] = BuildMainLevel;
        // Loading only builds objects; their scripts get Awake and Start on the next Frame, when
        // StartPending finds them unstarted.
        Engine.Load("StartScreen");
    }

    /// <summary>
    /// Carries out one command; all but wait and show are followed by one frame.
    /// </summary>
    public static void Do(string line)
    {
        // Runs of spaces count as one, and a blank line does nothing, not even a frame.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0)
        {
            return;
        }
        // Both are looked up before the switch. start is null on the main level and game is null
        // on the start screen, so the when guards send volume and quit to whichever scene is up,
        // and game commands on the start screen throw.
        StartScreen start = Object.FindObjectOfType<StartScreen>();
        GameManager game = Object.FindObjectOfType<GameManager>();
        switch (word[0])
        {
            case "wait":
                // Rounds seconds to whole frames: wait 0.5 gives 25 frames, and anything under
                // half a step gives none. Frames are counted unscaled, so game time passes more
                // slowly than the count when timeScale is below 1.
                for (int frames = (int)Math.Round(float.Parse(word[1]) / Step); frames > 0; frames--)
                {
                    Engine.Frame(Step);
                }
                return;
            case "show":
                GameObject shown = Named(word[1]);
                // A missing Rigidbody2D leaves the velocity blank rather than failing, since the
                // null-conditional yields null.
                Console.WriteLine($"{shown.name} at {shown.transform.position} scale {shown.transform.localScale} rotation {shown.transform.eulerAngles.z} velocity {shown.GetComponent<Rigidbody2D>()?.velocity}");
                return;
            case "start":
                start.loadLevel("MainLevel");
                break;
            case "volume" when start != null:
                start.setVolume(float.Parse(word[1]));
                break;
            case "volume":
                Object.FindObjectOfType<AudioManager>().setVolume(float.Parse(word[1]));
                break;
            case "quit" when start != null:
                start.quit();
                break;
            case "quit":
                game.quit();
                break;
            case "fire":
                Object.FindObjectOfType<Chain>().androidClick();
                break;
            case "pause":
                game.pause();
                break;
            case "play":
                game.play();
                break;
            case "adbonus":
                game.adBonus();
                break;
            case "home":
                game.loadLevel("StartScreen");
                break;
            case "press":
            case "move":
                // Both set the pointer's x and hold Fire1. The next frame reports GetButtonDown
                // only if the button was not already held, so move after press is a drag, not a
                // new press.
                Input.Set(float.Parse(word[1]), true);
                break;
            case "release":
                Input.Set(Input.mousePosition.x, false);
                break;
            case "hit":
                Engine.Contact(Named(word[1]), Named(word[2]));
                break;
            default:
                Console.WriteLine($"unknown command: {line}");
                return;
        }
        // The frame after each action lets its results settle before the next command: new clones
        // are started, destroys due by now are carried out, and a scene change asked for by
        // LoadScene is loaded.
        Engine.Frame(Step);
    }

    /// <summary>
    /// Find sees only active objects, so an inactive or absent name throws here and the command
    /// prints a cannot line.
    /// </summary>
    private static GameObject Named(string name) => GameObject.Find(name) ?? throw new ArgumentException($"no object named {name}");

    /// <summary>
    /// The position is set before the parent, and the parent setter keeps world position, so x and
    /// y are world coordinates. For example, Egg at y -0.5 under the bird at 0 ends with local y
    /// -0.5.
    /// </summary>
    private static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector2(x, y);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    /// <summary>
    /// Adds a component and sets its fields, private serialized ones too, as the inspector would.
    /// </summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T part = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Fields come in name and value pairs. GetField does not see private fields declared
            // in base classes; an unknown name gives a NullReferenceException and a value of the
            // wrong type an ArgumentException.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(part, fields[i + 1]);
        }
        return part;
    }

    /// <summary>
    /// A placeholder prefab: an empty object taken out of the scene so it acts only through its
    /// clones.
    /// </summary>
    private static GameObject Blank(string name) => Engine.Prefab(Make(name));

    private static Text Label(string name, GameObject canvas) => Make(name, parent: canvas).AddComponent<Text>();

    private static void BuildStartScreen()
    {
        var balls = new GameObject[3];
        for (int i = 0; i < balls.Length; i++)
        {
            balls[i] = Make($"Ball{i + 1}", 2 * i - 2);
            balls[i].AddComponent<Rigidbody2D>();
        }
        Add<StartScreen>(Make("StartScreen"), "balls", balls, "startButton", Make("StartButton").AddComponent<Button>(),
            "settingsButton", Make("SettingsButton").AddComponent<Button>(), "audioMixer", mixer);
    }

    private static void BuildMainLevel()
    {
        var group = new AudioMixerGroup { name = "Master" };
        // Each clip bears its sound's name, so AudioSource.Play prints sound and that name; all
        // five share one group made per build.
        Add<AudioManager>(Make("AudioManager"), "audioMixer", mixer, "sounds", Array.ConvertAll(new[] { "BallWall", "CrowCry", "Hit", "Bonus", "GameOver" },
            sound => new Sound { audioName = sound, audioClip = new AudioClip { name = sound }, output = group, volume = 1, pitch = 1 }));

        GameObject ball = null;
        foreach (string size in new[] { "SmallBall", "MediumBall", "BigBall" })
        {
            // Balls are built small to big: each ball's nextBall is the prefab made just before
            // it, and SmallBall's is null. Once the loop ends, ball holds the BigBall prefab that
            // the manager and the player get.
            GameObject next = ball;
            ball = Make(size, 0, 1.75f, "Ball");
            ball.AddComponent<Collider2D>();
            Add<Ball>(ball, "nextBall", next, "rb", ball.AddComponent<Rigidbody2D>());
            Engine.Prefab(ball);
        }

        GameObject gamePlay = Make("GamePlayCanvas"), gameOver = Make("GameOverCanvas");
        // Its children are hidden along with it, since activeInHierarchy follows the parent, so
        // its labels cannot be found by name until it is shown.
        gameOver.SetActive(false);
        Label("CurrentScore", gamePlay).text = "0";
        Text status = Label("Status", gamePlay);
        status.enabled = false;
        GameObject timerBar = Make("BonusTimer", parent: gamePlay);
        // maxValue is set first because the value setter clamps to the slider's range, and the
        // default maximum of 1 would turn 5 into 1.
        Slider timer = Add<Slider>(timerBar, "maxValue", 5f);
        timer.value = 5;
        timerBar.SetActive(false);

        GameObject bonus = Make("Bonus", tag: "Bonus");
        bonus.AddComponent<Collider2D>();
        GameObject bird = Make("Birdie");
        bird.AddComponent<Collider2D>();
        bird.AddComponent<Rigidbody2D>();
        Add<WanderController>(bird, "speed", 2f);
        // The egg is a child of the bird, so Prefab(bird) takes it out of the scene too, and each
        // bird clone gets its own egg.
        GameObject egg = Make("Egg", 0, -0.5f, "Egg", bird);
        egg.AddComponent<Collider2D>();
        egg.AddComponent<SpringJoint2D>();
        Add<Egg>(egg, "feathers", Blank("Feathers"));
        // Bonus and bird become prefabs while this argument list is evaluated. The spaceship stays
        // in the scene at (0, 4), and PauseScore has no canvas parent.
        Add<GameManager>(Make("GameManager"), "status", status, "redBall", ball, "spaceship", Make("Spaceship", 0, 4).transform,
            "bonuses", new[] { Engine.Prefab(bonus) }, "bonusTimerSlider", timer, "sliderText", Label("BonusTimerText", gamePlay),
            "birdie", Engine.Prefab(bird), "scoreUI", Label("PauseScore", null));

        GameObject player = Make("Player", 0, -4.37f);
        player.AddComponent<Collider2D>();
        var plain = new Material { name = "Default" };
        player.AddComponent<SpriteRenderer>().material = plain;
        Add<Player>(player, "t", Label("BallCount", gamePlay), "rb", player.AddComponent<Rigidbody2D>(), "partition", Blank("Partition"),
            "player2", Blank("Player2"), "ball", ball, "gamePlayCanvas", gamePlay.AddComponent<Canvas>(), "gameOverCanvas", gameOver.AddComponent<Canvas>(),
            "deathEffects", Blank("DeathEffects"), "currentScoreUI", Label("GameOverScore", gameOver), "highScoreUI", Label("GameOverHighScore", gameOver),
            "bonusTimerSlider", timer, "eggCountUI", Label("EggCount", gamePlay), "eggFillUI", Make("EggFill", parent: gamePlay).AddComponent<Image>(),
            "defaultMaterial", plain, "woodPlayer", new Material { name = "Wood" }, "ironPlayer", new Material { name = "Iron" },
            "woodSpawnPS", Blank("WoodSpawn"), "ironSpawnPS", Blank("IronSpawn"));

        GameObject laser = Make("Laser");
        laser.AddComponent<ParticleSystem>();
        // A ParticleSystem on the laser makes Contact send OnParticleCollision for its hits, not a
        // collision.
        laser.AddComponent<ParticleCollider>();
        GameObject chain = Make("Chain", 0, -4.37f);
        Add<Chain>(chain, "player", player.transform, "laser", Engine.Prefab(laser));
        GameObject rope = Make("Rope", 0, -4.37f, parent: chain);
        // A trigger collider, so any contact with the rope reaches both sides as OnTriggerEnter2D.
        Add<Collider2D>(rope, "isTrigger", true);
        rope.AddComponent<ChainCollision>();

        GameObject wall = Make("Wall", -8);
        wall.AddComponent<Collider2D>();
        Add<CrackWall>(wall, "wallParticles", Blank("WallParticles"));
        Add<Collider2D>(Make("BottomWall", 0, -5, "BottomWall"), "isTrigger", true);
    }
}
