/*
 * Runs the example host's scenes through Program.Run input lines and checks the scripts by what is
 * left in Engine.Objects (names, positions, components) and by the lines captured from the
 * console. Engine, Input, the scene list and Console are static and shared, so parallel runs are
 * turned off. The constructor resets that state before each case, and xUnit builds a fresh
 * instance for every test. Most cases load a scene, drive it with mouse, key, touch, press and
 * frames lines, then assert; each frame's deltaTime is 0.02 s.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the scripts do, run through the example's scenes, prefabs and input lines.</summary>
public class GameTests
{
    /// <summary>
    /// Console output is redirected here so Printed can count the lines that scripts and stubs
    /// print.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Program.Setup();
        // Keys held and Engine.quit set by one case would otherwise carry into the next, since
        // both are static.
        Input.keys.Clear();
        Engine.quit = false;
        // rotating is a static that one case switches off, so it is turned back on for each case.
        CFX_Demo_RotateCamera.rotating = true;
    }

    static void Run(params string[] lines) { foreach (var line in lines) Program.Run(line); }
    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);
    static int Count(string name) => Engine.Objects.Count(o => o.name == name);
    static Vector3 At(string name) => Find(name).transform.position;
    /// <summary>
    /// Counts whole lines after trimming, so a trailing carriage return doesn't stop a match.
    /// </summary>
    int Printed(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);

    /// <summary>Presses on the world point (x, y) of a level's start view and drags by (dx, dy) world units.</summary>
    static void Drag(int x, int y, int dx, int dy) => Run($"mouse {400 + 15 * x} {300 + 15 * y}", "click down", "frames 1",
        $"mouse {400 + 15 * (x + dx)} {300 + 15 * (y + dy)}", "frames 1", "click up");

    /// <summary>
    /// Each call makes a live copy of the explosion prefab; Instantiate wakes it, so its particle
    /// timer starts at the current time.
    /// </summary>
    static GameObject Explosion() => Object.Instantiate(Resources.Load<GameObject>("prefabs/explosion"));

    [Fact]
    public void MenuPicksALevelOpensAndClosesAboutAndQuits()
    {
        Engine.Load(0);
        Run("press Menu aboutUsBtn");
        Assert.NotNull(Find("About"));
        Run("press Menu aboutUsClose");
        Assert.Null(Find("About"));
        Run("press Menu GoGameScene 5");
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        Engine.Load(0);
        Run("press Menu exit");
        Assert.True(Engine.quit);
        Assert.Equal(1, Printed("application: quit"));
    }

    [Fact]
    public void LevelMusicStartsLooped()
    {
        Engine.Load(1);
        Run("frames 1");
        Assert.Equal(1, Printed("audio: play music (looped)"));
    }

    [Fact]
    public void CameraPansZoomsAndPinches()
    {
        Engine.Load(1);
        // D is held for one frame only; the 100 frames that follow let the camera settle at x =
        // 20.
        Run("key D down", "frames 1", "key D up", "frames 100");
        Assert.Equal(20, At("Main Camera").x, 1);
        Assert.Equal(At("Main Camera").x / 5, At("Background").x, 3);
        Run("scroll 1", "frames 100");
        Assert.Equal(18.2f, Camera.main.orthographicSize, 1);
        // Two fingers 200 pixels apart move to 100 apart.
        Run("touch Began 300 300 Began 500 300", "frames 1", "touch Moved 350 300 Moved 450 300", "frames 100");
        Assert.True(Camera.main.orthographicSize > 18.3f);
        Engine.Load(1);
        // One finger dragged 12 pixels right leaves the camera at x = -12.
        Run("touch Began 600 400", "frames 1", "touch Moved 612 400", "frames 1", "touch Ended 612 400", "frames 100");
        Assert.Equal(-12, At("Main Camera").x, 1);
        Engine.Load(1);
        // (190, 210) is the world point ((190 - 400) / 15, (210 - 300) / 15) = (-14, -6), where
        // Meteor 3 sits, so this drag moves the meteor and the camera stays at 0.
        Run("touch Began 190 210", "frames 1", "touch Moved 250 210", "frames 1", "touch Ended 250 210", "frames 100");
        Assert.Equal(0, At("Main Camera").x);
    }

    [Fact]
    public void CameraSizeStaysWithin8And40()
    {
        Engine.Load(1);
        Run("scroll 100", "frames 100");
        Assert.Equal(8, Camera.main.orthographicSize);
        Run("scroll -100", "frames 100");
        Assert.Equal(40, Camera.main.orthographicSize);
    }

    [Fact]
    public void RocketWaitsThenSteersAlongItsWaypoints()
    {
        Engine.Load(1);
        // Waypoint 1 is moved down near the rocket; after 45 frames (0.9 s), Rocket 2 hasn't moved
        // yet.
        Find("Waypoint 1").transform.position = new Vector3(-12, -10, 0);
        Run("frames 45");
        Assert.Equal(-18, At("Rocket 2").y);
        Run("frames 255");
        Assert.True(At("Rocket 2").y > -10 && At("Rocket 2").x > -11.9f, "dropped the waypoint, turned to the planet");
    }

    [Fact]
    public void RocketHitAtRestSurvives()
    {
        Engine.Load(1);
        // Meteor 1 at (-20, -15) is thrown toward (-12, -18), Rocket 2's start, while that rocket
        // still waits.
        Drag(-20, -15, 8, -3);
        Run("frames 20");
        Assert.Null(Find("Meteor 1"));
        Assert.NotNull(Find("Rocket 2"));
    }

    [Fact]
    public void ThrownMeteorFliesThatWayAndExplodes()
    {
        Engine.Load(1);
        Drag(-14, -6, 4, 2);
        var velocity = Find("Meteor 3").GetComponent<Rigidbody2D>().velocity;
        Assert.True(velocity.x > 0);
        // The drag of (4, 2) gives a velocity slope of 2 / 4 = 0.5.
        Assert.Equal(0.5f, velocity.y / velocity.x, 3);
        Run("frames 50");
        Assert.Null(Find("Meteor 3"));
        Assert.Equal(1, Count("explosion(Clone)"));
    }

    [Fact]
    public void MeteorPushesOncePerPressAndOnlyPast3Units()
    {
        Engine.Load(1);
        var body = Find("Meteor 3").GetComponent<Rigidbody2D>();
        // Moving 44 pixels from Meteor 3 is about 2.93 units, under 3, so there is no push. The
        // next step is 60 pixels, or 4 units, and the later move to 310 adds nothing.
        Run("mouse 190 210", "click down", "frames 1", "mouse 234 210", "frames 2");
        Assert.Equal(0, body.velocity.x);
        Run("mouse 250 210", "frames 1");
        float pushed = body.velocity.x;
        Run("mouse 310 210", "frames 1", "click up");
        Assert.True(pushed > 0);
        Assert.Equal(pushed, body.velocity.x);
    }

    [Fact]
    public void QuadMeteorSplitsWhenClickedOrHit()
    {
        Engine.Load(1);
        // (220, 300) is world point (-12, 0), the QuadMeteor's position.
        Run("mouse 220 300", "click down", "frames 1", "click up", "frames 5");
        Assert.Null(Find("QuadMeteor"));
        Assert.Equal(1, Count("explosion(Clone)"));
        var pieces = Engine.Objects.Where(o => o.name == "meteor(Clone)").ToArray();
        Assert.Equal(4, pieces.Length);
        // The pieces must end more than 2.5 units from where the QuadMeteor stood.
        Assert.All(pieces, p => Assert.True((p.transform.position - new Vector3(-12, 0, 0)).magnitude > 2.5f));
        Engine.Load(1);
        // Meteor 3 is thrown straight up toward the QuadMeteor at (-12, 0).
        Drag(-14, -6, 0, 4);
        Run("frames 30");
        Assert.Null(Find("QuadMeteor"));
        Assert.Equal(4, Count("meteor(Clone)"));
    }

    [Fact]
    public void GravityPullsInsideItsFieldOnly()
    {
        Engine.Load(1);
        var meteor = Find("Meteor 3");
        var body = meteor.GetComponent<Rigidbody2D>();
        // (0, 7) lies inside the scale-20 Gravity trigger at the origin, above the planet.
        meteor.transform.position = new Vector3(0, 7, 0);
        Run("frames 10");
        Assert.True(body.velocity.y < 0);
        // Sent up at 30, the meteor leaves the field; left is taken once it is outside and must
        // not change over the last 10 frames.
        body.velocity = new Vector2(0, 30);
        Run("frames 20");
        var left = body.velocity;
        Run("frames 10");
        Assert.True(left.y > 25);
        Assert.Equal(left, body.velocity);
    }

    [Fact]
    public void DestroyingEveryRocketWins()
    {
        Engine.Load(1);
        // 150 frames let the rockets start moving before Meteor 1 is thrown.
        Run("frames 150");
        Drag(-20, -15, 4, 0);
        Run("frames 50");
        Assert.Null(Find("Rocket 2"));
        // Destroying Rocket 2 leaves two copies of the mini rocket prefab.
        Assert.Equal(2, Count("mini rocket(Clone)"));
        Drag(-8, -12, 4, 0);
        Run("frames 400");
        Assert.Equal(1, Printed("audio: play win"));
        Assert.Equal(1, Printed("animator Winner: play WinnerIn"));
    }

    [Fact]
    public void RocketOnThePlanetLosesOnce()
    {
        Engine.Load(1);
        // Without input, Rocket reaches the planet within 400 frames; the 1000 more check that the
        // loss is announced only once.
        Run("frames 400");
        Assert.Null(Find("Rocket"));
        Run("frames 1000");
        Assert.Equal(1, Printed("audio: play lose"));
        Assert.Equal(1, Printed("animator Loser: play LoserIn"));
        Assert.Equal(0, Printed("audio: play win"));
    }

    [Fact]
    public void NoWinAfterALossAndNextWrapsAfter7()
    {
        Engine.Load(1);
        Run("frames 150");
        // LostGame is called directly before the rockets are destroyed, so the later win must not
        // sound.
        Object.FindObjectOfType<GameManager>().LostGame();
        Drag(-20, -15, 4, 0);
        Run("frames 50");
        Drag(-8, -12, 4, 0);
        Run("frames 400");
        Assert.Null(Find("Rocket"));
        Assert.Equal(0, Printed("audio: play win"));
        // From the last level, Next goes back to build index 0.
        Engine.Load(7);
        Run("press GameManager Next");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ResultButtonsRetryGoToMenuAndNext()
    {
        Engine.Load(3);
        Run("press GameManager Retry");
        // Two loads of scene 3 are printed: the test's own Load and Retry's reload.
        Assert.Equal(2, Printed("scene: load 3"));
        Run("press GameManager Next");
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        Run("press GameManager MainMenu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EffectsEndByThemselves()
    {
        Engine.Load(0);
        var explosion = Explosion();
        var kept = Explosion();
        kept.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        // 40 frames is 0.8 s, under the particle system's default duration of 1 s, so both effects
        // are still alive.
        Run("frames 40");
        Assert.True(explosion && kept.activeSelf);
        // After 140 frames the plain explosion is destroyed, while OnlyDeactivate leaves kept
        // existing but inactive.
        Run("frames 100");
        Assert.False(explosion);
        Assert.True(kept && !kept.activeSelf);
        // By now the looping comet has stopped moving.
        var comet = At("Comet");
        Run("frames 10");
        Assert.Equal(comet, At("Comet"));
        Assert.NotNull(Find("Sparks"));
        Run("frames 110");
        Assert.Null(Find("Sparks"));
    }

    [Fact]
    public void EffectsSpinTurnAndFly()
    {
        Engine.Load(0);
        var explosion = Explosion();
        Run("frames 10");
        Assert.NotEqual(Vector3.up, explosion.transform.up);
        Assert.NotEqual(new Vector3(1, 0, 0), Find("Sparks").transform.right);
        Assert.NotEqual(Vector3.zero, At("Sparks"));
        Assert.NotEqual(Vector3.zero, At("Comet"));
        var camera = At("Camera");
        // The camera circles Center, so it stays 10 units away, as at its start at z -10, and it
        // has swung to negative x.
        Assert.True(camera.x < 0);
        Assert.Equal(10, camera.magnitude, 3);
        // rotating is static; once it is switched off, the camera must stay put.
        CFX_Demo_RotateCamera.rotating = false;
        Run("frames 10");
        Assert.Equal(camera, At("Camera"));
    }

    [Fact]
    public void HiderHidesItsElement()
    {
        Engine.Load(1);
        // Calling Hide on the Hint removes it from the scene.
        Run("press Hint Hide");
        Assert.Null(Find("Hint"));
    }
}
