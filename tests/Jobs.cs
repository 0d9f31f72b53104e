/*
 * Plays the game through Host.Do and checks what it prints, where objects end up and the scripts'
 * static fields. The constructor points Console output at a StringWriter and boots afresh. xUnit
 * builds a new instance per test, so each test starts on the start screen with empty prefs and
 * time at zero. Run clears the writer first, so each call returns only the lines its own commands
 * printed. Console, Engine and the scripts' statics are shared by the whole process, which is why
 * the assembly attribute turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, played through the host's scenes and commands.
/// </summary>
public class Jobs
{
    private readonly StringWriter output = new StringWriter();

    public Jobs()
    {
        Console.SetOut(output);
        Host.Boot();
    }

    private string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            Host.Do(line);
        }
        return output.ToString();
    }

    /// <summary>
    /// The start command already builds the level at the end of its frame; the extra frame runs the
    /// new scripts' Awake and Start.
    /// </summary>
    private string Level() => Run("start", "wait 0.02");

    private static Transform At(string name) => GameObject.Find(name).transform;

    private static Vector2 Velocity(string name) => GameObject.Find(name).GetComponent<Rigidbody2D>().velocity;

    /// <summary>
    /// Counts lines that begin with the text. Splitting on the newline leaves any carriage return
    /// at a line's end, where StartsWith ignores it.
    /// </summary>
    private static int Count(string text, string start) => text.Split('\n').Count(line => line.StartsWith(start));

    private void CatchEgg()
    {
        // The egg inside a bird clone keeps the plain name Egg, since only the clone's root gets
        // (Clone).
        while (GameObject.Find("Egg") == null)
        {
            Run("wait 0.5");
        }
        Run("hit Egg BigBall(Clone)", "hit Player Egg");
    }

    private void ClearField()
    {
        // Goes biggest first, so the halves each split leaves are met by the later loops; every
        // hit removes one ball of that size, and Find returns the next one.
        foreach (string ball in new[] { "BigBall(Clone)", "MediumBall(Clone)", "SmallBall(Clone)" })
        {
            while (GameObject.Find(ball) != null)
            {
                Run($"hit Rope {ball}");
            }
        }
    }

    [Fact]
    public void StartScreenMovesAndStartsTheGame()
    {
        Run("wait 0.5");
        Assert.All(new[] { "Ball1", "Ball2", "Ball3" }, ball => Assert.NotEqual(default, Velocity(ball)));
        Assert.Equal(1.15f, At("StartButton").localScale.x, 0.02f);
        Run("wait 0.5");
        Assert.Equal(1f, At("StartButton").localScale.x, 0.02f);
        Assert.Equal(40f, At("SettingsButton").eulerAngles.z, 1f);
        Assert.Contains("mixer VolumeVolume -20", Run("volume -20"));
        // Set by hand so the test can see that starting the level clears it.
        Player.isDead = true;
        Assert.Contains("scene MainLevel", Run("start"));
        Assert.False(Player.isDead);
    }

    [Fact]
    public void LevelStartsWithOneBigBallMovingSideways()
    {
        string shown = Level();
        Assert.Equal(1, Count(shown, "+ BigBall(Clone) (0.00, 1.75)"));
        Assert.Contains("BallCount: 1", shown);
        Assert.Equal(new Vector2(3, 0), Velocity("BigBall(Clone)"));
    }

    [Fact]
    public void DragMovesThePaddleAtMostTwoUnitsATickInItsRow()
    {
        Level();
        Run("press 0");
        Assert.Equal(0f, At("Player").position.x);
        Run("move 100");
        // Pointer x 100 and 1000 lie far to the right, so each tick moves the paddle by its
        // two-unit cap: 0 to 2, then 2 to 4, with y unchanged.
        Assert.Equal(2f, At("Player").position.x, 0.001f);
        Run("move 1000");
        Assert.Equal(4f, At("Player").position.x, 0.001f);
        Assert.Equal(-4.37f, At("Player").position.y, 0.001f);
        Run("release", "pause", "press 300", "play", "move 300");
        Assert.Equal(4f, At("Player").position.x, 0.001f);
    }

    [Fact]
    public void ChainGrowsWhenFiredStopsOnContactAndFollowsThePaddle()
    {
        Level();
        Run("fire");
        float height = At("Chain").localScale.y;
        // One second is 50 frames, over which the chain's height grows by 2.
        Run("wait 1");
        Assert.Equal(height + 2, At("Chain").localScale.y, 0.01f);
        Run("hit Rope Wall", "press 0", "move 100");
        Assert.Equal(0f, At("Chain").localScale.y);
        Assert.Equal(At("Player").position.x, At("Chain").position.x);
    }

    [Fact]
    public void ChainSplitsBallsAndScores()
    {
        // A high score of 2 stands before the level, so the first split's score of 1 leaves it
        // alone, and only the third split's 3 raises it.
        PlayerPrefs.SetInt("highScore", 2);
        Level();
        float x = At("BigBall(Clone)").position.x;
        string shown = Run("hit Rope BigBall(Clone)");
        Assert.Contains("sound BallWall", shown);
        // The halves appear 0.25 either side of the parent's x, at its height.
        Assert.Contains($"+ MediumBall(Clone) ({x + 0.25f:F2}, 1.75)", shown);
        Assert.Contains($"+ MediumBall(Clone) ({x - 0.25f:F2}, 1.75)", shown);
        Assert.Contains("CurrentScore: 1", shown);
        Assert.Equal(new Vector2(2, 5), Velocity("MediumBall(Clone)"));
        Assert.Equal(2, PlayerPrefs.GetInt("highScore", 0));
        Run("hit Rope MediumBall(Clone)");
        Assert.Equal(new Vector2(-2, 5), Velocity("MediumBall(Clone)"));
        Run("hit Rope MediumBall(Clone)");
        Assert.Equal(3, PlayerPrefs.GetInt("highScore", 0));
        shown = Run("hit Rope SmallBall(Clone)");
        Assert.Contains("- SmallBall(Clone)", shown);
        // The smallest size splits into nothing: it is removed and no clone is added.
        Assert.DoesNotContain("+ ", shown);
    }

    [Fact]
    public void EmptyFieldLeadsToLevelsTwoAndThreeOnly()
    {
        Level();
        ClearField();
        string shown = Run("wait 0.04");
        Assert.Equal(1, Count(shown, "+ Partition(Clone)"));
        Assert.Contains("+ Player2(Clone) (3.00, -4.37)", shown);
        // Level two splits the field: the player moves to x -3, a second paddle appears at 3, and
        // two big balls come.
        Assert.Equal(new Vector2(-3, -4.37f), (Vector2)At("Player").position);
        Assert.Equal(2, Count(shown, "+ BigBall(Clone)"));
        ClearField();
        shown = Run("wait 0.04");
        Assert.Contains("+ Partition(Clone) (-2.00, 0.00)", shown);
        Assert.Contains("+ Partition(Clone) (2.00, 0.00)", shown);
        Assert.Equal(2, Count(shown, "+ Player2(Clone)"));
        Assert.Equal(3, Count(shown, "+ BigBall(Clone)"));
        ClearField();
        Assert.DoesNotContain("+ ", Run("wait 0.04"));
    }

    [Fact]
    public void BonusComesAtTheSpaceshipAndScoresWhenCaught()
    {
        Level();
        // The waits bracket each event by 0.2 s: the bonus comes at 5 s at the spaceship's (0, 4)
        // and is gone between 5.9 and 6.1 s later.
        Assert.DoesNotContain("+ Bonus", Run("wait 4.8"));
        Assert.Contains("+ Bonus(Clone) (0.00, 4.00)", Run("wait 0.2"));
        Assert.DoesNotContain("- Bonus", Run("wait 5.9"));
        Assert.Contains("- Bonus(Clone)", Run("wait 0.2"));
        while (GameObject.Find("Bonus(Clone)") == null)
        {
            Run("wait 0.5");
        }
        string shown = Run("hit Player Bonus(Clone)");
        Assert.Contains("sound Bonus", shown);
        Assert.Contains("CurrentScore: 2", shown);
        Assert.Contains("- Bonus(Clone)", shown);
    }

    [Fact]
    public void BirdFliesTurnsAndDropsItsEgg()
    {
        Level();
        // The bird comes at 15 s, within 0.2 s, at (-7, 2), flying right at speed 2; touching
        // BottomWall mirrors both its scale and its velocity.
        Assert.DoesNotContain("+ Birdie", Run("wait 14.9"));
        Assert.Contains("+ Birdie(Clone) (-7.00, 2.00)", Run("wait 0.2"));
        Assert.Equal(new Vector2(2, 0), Velocity("Birdie(Clone)"));
        Run("hit Birdie(Clone) BottomWall");
        Assert.Equal(-1f, At("Birdie(Clone)").localScale.x);
        Assert.Equal(new Vector2(-2, 0), Velocity("Birdie(Clone)"));
        // Hitting the egg with the ball cries, frees the egg from its spring joint and scatters
        // feathers. The bird leaves about 4 s later, and the next comes about 11 s after that.
        string shown = Run("hit Egg BigBall(Clone)");
        Assert.Contains("sound CrowCry", shown);
        Assert.Contains("Egg SpringJoint2D off", shown);
        Assert.Contains("+ Feathers(Clone)", shown);
        Assert.DoesNotContain("- Birdie", Run("wait 3.9"));
        Assert.Contains("- Birdie(Clone)", Run("wait 0.2"));
        Assert.DoesNotContain("+ Birdie", Run("wait 10.8"));
        Assert.Contains("+ Birdie(Clone)", Run("wait 0.2"));
    }

    [Fact]
    public void EggsShieldThePaddleWithWoodThenIron()
    {
        Level();
        // Each caught egg adds 0.2 to the fill, so four give 0.8.
        for (int egg = 1; egg <= 4; egg++)
        {
            CatchEgg();
        }
        Assert.Equal(0.8f, GameObject.Find("EggFill").GetComponent<Image>().fillAmount, 0.001f);
        CatchEgg();
        // The fifth egg slows time to 0.2. wait counts unscaled frames, so 3.1 s of waiting moves
        // the game on by about 0.62 s (155 frames of 0.004).
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Contains("Player material Wood", Run("wait 3.1"));
        // The wooden shield takes one ball hit instead of the player and falls back to the default
        // material.
        Assert.Contains("Player material Default", Run("hit Player BigBall(Clone)"));
        Assert.False(Player.isDead);
        for (int egg = 6; egg <= 12; egg++)
        {
            CatchEgg();
        }
        // Eggs six to twelve bring the count back to 0 and give iron, which a hit turns back to
        // wood.
        Assert.Equal(0, Player.eggCount);
        Assert.Contains("Player material Iron", Run("wait 3.1"));
        Assert.Contains("Player material Wood", Run("hit Player BigBall(Clone)"));
        Assert.False(Player.isDead);
    }

    [Fact]
    public void EggGivesFiveSecondsOfLaser()
    {
        Level();
        CatchEgg();
        Slider timer = GameObject.Find("BonusTimer").GetComponent<Slider>();
        Run("wait 1");
        Assert.Equal(4f, timer.value, 0.05f);
        // With the bonus on, fire spawns a laser at the paddle's position, and a laser hit splits
        // a ball as the rope does.
        Assert.Contains($"+ Laser(Clone) {(Vector2)At("Player").position}", Run("fire"));
        Assert.Contains("+ MediumBall(Clone)", Run("hit Laser(Clone) BigBall(Clone)"));
        Assert.Contains("- Laser(Clone)", Run("wait 2"));
        Assert.True(Player.enablePs);
        // The bonus ends 5 s after the catch: the timer hides, laser mode is off and the slider is
        // back at 5.
        Assert.Contains("BonusTimer hidden", Run("wait 2.1"));
        Assert.False(Player.enablePs);
        Assert.Equal(5f, timer.value);
    }

    [Fact]
    public void WallCracksWhereTheBallHits()
    {
        Level();
        Vector2 ball = At("BigBall(Clone)").position;
        // Particles appear where the ball is and go 4 s later, within 0.2 s.
        Assert.Contains($"+ WallParticles(Clone) {ball}", Run("hit Wall BigBall(Clone)"));
        Assert.DoesNotContain("- WallParticles", Run("wait 3.9"));
        Assert.Contains("- WallParticles(Clone)", Run("wait 0.2"));
    }

    [Fact]
    public void DeathShowsTheGameOverScreenWithTheScoreJustMade()
    {
        Level();
        Run("hit Rope BigBall(Clone)");
        // Touching a ball kills the player at once. The death effects, game over sound, scores,
        // canvases and ad come between 1.9 and 2.3 s later, with time scale back at 1.
        Assert.Contains("sound Hit", Run("hit Player MediumBall(Clone)"));
        Assert.True(Player.isDead);
        Assert.DoesNotContain("DeathEffects", Run("wait 1.9"));
        string shown = Run("wait 0.4");
        foreach (string line in new[] { "+ DeathEffects(Clone)", "sound GameOver", "GameOverScore: 1", "GameOverHighScore: 1",
            "GamePlayCanvas hidden", "GameOverCanvas shown", "ad interstitial shown", "- Player" })
        {
            Assert.Contains(line, shown);
        }
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeWithOneBannerAndPlayGoesOn()
    {
        Level();
        Vector2 ball = At("BigBall(Clone)").position;
        // Pausing twice shows one banner, and the ball holds still through a second of frames
        // until play.
        string shown = Run("pause", "pause", "wait 1");
        Assert.Equal(1, Count(shown, "ad banner shown"));
        Assert.Contains("PauseScore: 0", shown);
        Assert.Equal(ball, (Vector2)At("BigBall(Clone)").position);
        Assert.Contains("ad banner hidden", Run("play", "wait 0.1"));
        Assert.NotEqual(ball, (Vector2)At("BigBall(Clone)").position);
    }

    [Fact]
    public void AdBonusTellsItsComingForTwoSeconds()
    {
        Level();
        string shown = Run("adbonus");
        Assert.Contains("Status: Ad Bonus Feature will arrive soon!", shown);
        Assert.Contains("Status Text on", shown);
        Assert.DoesNotContain("Status Text off", Run("wait 1.9"));
        Assert.Contains("Status Text off", Run("wait 0.2"));
    }

    [Fact]
    public void EachSoundPlaysFromItsOwnSource()
    {
        // The start command alone builds the level but runs no frame after the load, so sounds[0]
        // can be changed before the scripts' Awake and Start. The checks then show each source
        // took its sound's settings.
        Run("start");
        var audio = Object.FindObjectOfType<AudioManager>();
        var sounds = (Sound[])typeof(AudioManager).GetField("sounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(audio);
        sounds[0].volume = 0.5f;
        sounds[0].pitch = 2;
        sounds[0].loop = true;
        Run("wait 0.02");
        Assert.Equal(sounds.Length, sounds.Select(sound => sound.audioSource).Distinct().Count());
        Assert.All(sounds, sound =>
        {
            Assert.Same(sound.audioClip, sound.audioSource.clip);
            Assert.Same(sound.output, sound.audioSource.outputAudioMixerGroup);
            Assert.Equal((sound.volume, sound.pitch, sound.loop), (sound.audioSource.volume, sound.audioSource.pitch, sound.audioSource.loop));
        });
        Run();
        audio.play("Hit");
        Assert.Equal("sound Hit", output.ToString().Trim());
        // Names are matched case by case; an unknown one ends in a NullReferenceException.
        Assert.Throws<NullReferenceException>(() => audio.play("hit"));
        Assert.Contains("mixer VolumeVolume -10", Run("volume -10"));
    }

    [Fact]
    public void HomeAndQuitLeaveTheLevel()
    {
        Level();
        Assert.Contains("scene StartScreen", Run("home"));
        Level();
        // On the level, quit goes to the game manager and sets Engine.quit, which stops
        // Host.Main's loop.
        Assert.Contains("quit", Run("quit"));
        Assert.True(Engine.quit);
    }
}
