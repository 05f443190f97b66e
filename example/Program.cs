// The start: a console host that does Unity's part for the scripts in src/. It holds the scene
// list and the prefabs in code, feeds the input lines read from standard input, and runs frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Filled in by the Build callback in Setup and read by Level when a level scene is built, so
    /// Setup has to run before any level loads.
    /// </summary>
    static GameObject miniRocket;
    /// <summary>
    /// Last screen position of each touch index, kept between touch lines so that a touch in any
    /// phase but Began gets its deltaPosition. Only two slots exist, so a line with a third touch
    /// throws inside Run and is reported as unreadable.
    /// </summary>
    static readonly Vector2[] fingers = new Vector2[2];

    /// <summary>
    /// Reads commands until standard input ends or a script sets Engine.quit, which is checked
    /// before each read.
    /// </summary>
    public static void Main()
    {
        Setup();
        Engine.Load(0);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>The build settings: scene 0 is the main menu, 1 to 7 the levels; then the prefabs.</summary>
    public static void Setup()
    {
        // Cleared first because Setup may run many times in one process (the tests call it for
        // each case); otherwise the scene list would keep growing.
        Engine.Scenes.Clear();
        Engine.Scenes.Add(Menu);
        // Seven build indexes share the same Level builder, so levels 1 to 7 start out identical.
        for (int i = 1; i <= 7; i++) Engine.Scenes.Add(Level);
        Engine.Build(() =>
        {
            Engine.Prefab("prefabs/meteor", Meteor("meteor", 0, 0, 2));
            var explosion = new GameObject("explosion");
            explosion.AddComponent<ParticleSystem>();
            explosion.AddComponent<CFX_AutoDestructShuriken>();
            explosion.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
            Engine.Prefab("prefabs/explosion", explosion);
            // The mini rocket is registered with no load path; Level hands it to the second rocket
            // through miniRocketPrefab.
            miniRocket = Engine.Prefab(null, Rocket("mini rocket", 0, 0, 0.5f, null).gameObject);
        });
    }

    static void Menu()
    {
        // About is made and deactivated before Menu, whose panel field points at it.
        var about = Make("About", 0, 0);
        about.SetActive(false);
        Make("Menu", 0, 0).AddComponent<goGameScene>().panel = about;
        var center = Make("Center", 0, 0);
        // A z of -10, with Center at the origin, puts the camera 10 units from the point it
        // rotates around.
        var camera = Make("Camera", 0, 0, 1, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 20;
        camera.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = center.transform;
        var comet = Make("Comet", 0, 0);
        // Looping keeps this ParticleSystem's IsAlive true until Stop is called, whatever its
        // duration.
        comet.AddComponent<ParticleSystem>().loop = true;
        var translate = comet.AddComponent<CFX_Demo_Translate>();
        translate.axis = Vector3.up;
        translate.speed = 5;
        comet.AddComponent<CFX_AutoStopLoopedEffect>();
        var sparks = Make("Sparks", 0, 0);
        sparks.AddComponent<CFX_Demo_RandomDir>();
        var fly = sparks.AddComponent<CFX_Demo_RandomDirectionTranslate>();
        fly.axis = new Vector3(1, 1, 0);
        fly.speed = 5;
        sparks.AddComponent<AutoDestroy>();
    }

    static void Level()
    {
        var background = Make("Background", 0, 0);
        var camera = Make("Main Camera", 0, 0, 1, -10);
        camera.tag = "MainCamera";
        // With the stub's 600-pixel-high screen, size 20 gives 2 * 20 / 600 = 1/15 world unit per
        // pixel, so 15 pixels from the screen centre (400, 300) is one world unit.
        camera.AddComponent<Camera>().orthographicSize = 20;
        camera.AddComponent<CameraMovement>().background = background.transform;
        var planet = Make("Planet", 0, 0, 6);
        planet.tag = "Planet";
        planet.AddComponent<CircleCollider2D>();
        // A trigger centred on the planet at scale 20, against the planet's 6.
        var gravity = Make("Gravity", 0, 0, 20);
        gravity.AddComponent<CircleCollider2D>().isTrigger = true;
        gravity.AddComponent<GravityField>().forceMultiplier = 100;
        var manager = Make("GameManager", 0, 0).AddComponent<GameManager>();
        // winner and loser are assigned by name through Set, which reaches private fields too; a
        // misspelt name makes GetField return null, and the call then throws
        // NullReferenceException.
        Set(manager, "winner", Make("Winner", 0, 0).AddComponent<Animator>());
        Set(manager, "loser", Make("Loser", 0, 0).AddComponent<Animator>());
        var audio = Make("AudioManager", 0, 0).AddComponent<AudioManager>();
        audio.playOnStart = new[] { Sound("music", true) };
        audio.win = Sound("win", false);
        audio.lose = Sound("lose", false);
        var planetTarget = new List<Transform> { planet.transform };
        // Rocket heads for the planet from (0, -18); Rocket 2 starts at (-12, -18) and goes by
        // Waypoint 1, straight above it at (-12, 8).
        Rocket("Rocket", 0, -18, 1, planetTarget);
        var twin = Rocket("Rocket 2", -12, -18, 1, new List<Transform> { Make("Waypoint 1", -12, 8).transform, planet.transform });
        // Only the second rocket gets the mini-rocket prefab, the span and secendaryTargets, a
        // list that starts at Waypoint 2, one unit left of Waypoint 1.
        Set(twin, "miniRocketPrefab", miniRocket);
        Set(twin, "doubleRocketSpan", 2f);
        Set(twin, "secendaryTargets", new List<Transform> { Make("Waypoint 2", -13, 8).transform, planet.transform });
        Meteor("Meteor 1", -20, -15, 2);
        Meteor("Meteor 2", -8, -12, 2);
        Meteor("Meteor 3", -14, -6, 2);
        // Built by hand, not through Meteor, so it gets only what is listed here plus whatever its
        // scripts' RequireComponent attributes add.
        var quad = Make("QuadMeteor", -12, 0, 3);
        quad.layer = 8;
        quad.AddComponent<Rigidbody2D>();
        quad.AddComponent<QuadMeteor>();
        Make("Hint", 0, 18).AddComponent<Hider>();
    }

    /// <summary>
    /// Scale is applied to x and y only; z scale stays 1, and z defaults to 0 except for the
    /// cameras.
    /// </summary>
    static GameObject Make(string name, float x, float y, float scale = 1, float z = 0)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, z);
        o.transform.localScale = new Vector3(scale, scale, 1);
        return o;
    }

    /// <summary>Sets a serialized field, a private one too, as Unity's loader does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The clip carries the same name as the sound, and that name is what the audio lines print,
    /// e.g. "audio: play music (looped)".
    /// </summary>
    static AudioManager.Sound Sound(string clip, bool loop) =>
        new AudioManager.Sound { name = clip, clip = new AudioClip { name = clip }, loop = loop };

    /// <summary>
    /// Returns the RocketController rather than the object, so callers can Set more of its private
    /// fields.
    /// </summary>
    static RocketController Rocket(string name, float x, float y, float scale, List<Transform> targets)
    {
        var o = Make(name, x, y, scale);
        o.AddComponent<CircleCollider2D>();
        var rocket = o.AddComponent<RocketController>();
        Set(rocket, "targets", targets);
        return rocket;
    }

    static GameObject Meteor(string name, float x, float y, float scale)
    {
        var o = Make(name, x, y, scale);
        o.layer = 8; // "meteor" in LayerMask's table
        o.AddComponent<CircleCollider2D>();
        o.AddComponent<Interactable>();
        o.AddComponent<GravityObject>();
        return o;
    }

    /// <summary>Carries out one input line; a line it can't read is reported and skipped.</summary>
    public static void Run(string line)
    {
        // An empty or all-space line leaves w empty, so w[0] throws and the line is reported like
        // any other unreadable one.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "frames":
                    // Scroll and touches are cleared after each frame, so they act for one frame
                    // only, while keys, mouse position and button stay until another line changes
                    // them. The count stops early once a script quits.
                    for (int i = int.Parse(w[1]); i > 0 && !Engine.quit; i--)
                    {
                        Engine.Frame();
                        Input.mouseScrollDelta = Vector2.zero;
                        Input.touches = new Touch[0];
                    }
                    break;
                case "key":
                    // Only A, D, S and W are defined; any other key name throws and the line is
                    // reported.
                    var key = Enum.Parse<KeyCode>(w[1]);
                    if (w[2] == "down") Input.keys.Add(key);
                    else if (w[2] == "up") Input.keys.Remove(key);
                    else throw new FormatException();
                    break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0, Number(w[1]));
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                    break;
                case "click":
                    Input.mouseButton = w[1] == "down" ? true : w[1] == "up" ? false : throw new FormatException();
                    break;
                case "touch":
                    // The words after "touch" come in groups of phase, x, y. Integer division
                    // drops an incomplete group: "touch Began 300 300 Began 500 300" has 7 words
                    // and makes 2 touches.
                    var touches = new Touch[w.Length / 3];
                    for (int i = 0; i < touches.Length; i++)
                    {
                        var position = new Vector2(Number(w[3 * i + 2]), Number(w[3 * i + 3]));
                        var phase = Enum.Parse<TouchPhase>(w[3 * i + 1]);
                        // A Began touch has zero delta; any other phase moves by the difference
                        // from the last position at that index, e.g. Began at 300 then Moved to
                        // 350 gives 50 in x.
                        touches[i] = new Touch { phase = phase, position = position, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - fingers[i] };
                        fingers[i] = position;
                    }
                    Input.touches = touches;
                    break;
                case "press":
                    // An optional fourth word is passed as one int, and its type picks the
                    // overload: "press Menu GoGameScene 5" calls GoGameScene(int).
                    var args = w.Length > 3 ? new object[] { int.Parse(w[3]) } : new object[0];
                    var types = args.Select(a => a.GetType()).ToArray();
                    // Every MonoBehaviour on the first object with that name that has a public
                    // method of that name and signature is called; if no object has the name,
                    // First throws.
                    var pressed = Engine.Objects.First(o => o.name == w[1]).GetComponents<MonoBehaviour>()
                        .Select(s => (script: s, method: s.GetType().GetMethod(w[2], types))).Where(s => s.method != null).ToArray();
                    if (pressed.Length == 0) throw new FormatException();
                    foreach (var (script, method) in pressed) method.Invoke(script, args);
                    Engine.EndFrame();
                    break;
                case "list":
                    foreach (var o in Engine.Objects)
                    {
                        var p = o.transform.position;
                        var up = o.transform.up;
                        // The angle comes from up, e.g. up (-1, 0) gives atan2(1, 0) = 90. The
                        // format's third section prints values that round to zero as 0, so no "-0"
                        // appears.
                        Console.WriteLine(FormattableString.Invariant($"{o.name} at ({p.x:0.##}, {p.y:0.##}) rotation {Math.Atan2(-up.x, up.y) * 180 / Math.PI:0;-0;0} scale {o.transform.localScale.x:0.##}"));
                    }
                    // With no main camera, the null-conditional makes the size print as empty.
                    Console.WriteLine(FormattableString.Invariant($"camera size {Camera.main?.orthographicSize:0.##}"));
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            // Exceptions thrown by an invoked script arrive as TargetInvocationException, which
            // the filter lets through, so they leave Run instead of being reported here.
            Console.WriteLine($"cannot read: {line}");
        }
    }

    /// <summary>
    /// Invariant culture, so a point is the decimal separator whatever the machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
