// A stand-in for Unity's engine, not Unity itself: the frame loop that the host drives, the
// scene list and prefab table that the host fills, 2D physics and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: it fills Scenes and Prefabs, sets Input and runs frames.</summary>
    public static class Engine
    {
        /// <summary>The build settings: Scenes[i] makes the objects of scene i.</summary>
        public static readonly List<Action> Scenes = new List<Action>();
        /// <summary>The assets that Resources.Load finds by path.</summary>
        public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour b, IEnumerator e)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static int scene = -1, pendingScene = -1;
        internal static bool building;
        static bool mouseWas;
        static GameObject mouseTarget;

        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeSelf);

        internal static T[] Live<T>() => Objects.SelectMany(o => o.components).OfType<T>().ToArray();

        /// <summary>Runs make with no Awake, then wakes the scene objects it made, as a scene loads.</summary>
        public static void Build(Action make)
        {
            int first = objects.Count;
            building = true;
            make();
            building = false;
            foreach (var o in objects.Skip(first).ToArray()) o.Wake();
        }

        /// <summary>Takes o out of the scene: an asset that gets no messages.</summary>
        public static GameObject Prefab(string path, GameObject o)
        {
            objects.Remove(o);
            o.asset = true;
            if (path != null) Prefabs[path] = o;
            return o;
        }

        public static void Load(int index)
        {
            Console.WriteLine($"scene: load {index}");
            // Every object is torn down here, with no exception for objects marked to survive a
            // load, unlike Unity, which keeps DontDestroyOnLoad objects across scene loads.
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            Physics2D.contacts.Clear();
            mouseTarget = null;
            scene = index;
            Build(Scenes[index]);
        }

        static bool Enabled(Component c) => c.gameObject.activeSelf && !(c is Behaviour b && !b.enabled);

        internal static void Send(Component c, string message, object arg = null)
        {
            // Each message, trigger and collision callbacks included, is dropped for a disabled
            // behaviour, unlike Unity, which still sends trigger and collision events to disabled
            // MonoBehaviours.
            if (!Enabled(c)) return;
            var m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        static void Run(Component c, string message)
        {
            if (!c.started && Enabled(c))
            {
                c.started = true;
                Send(c, "Start");
            }
            if (c.started && message != null) Send(c, message);
        }

        /// <summary>One frame of 0.02 s: Start, FixedUpdate, physics, mouse, Update, coroutines, then the frame's end.</summary>
        public static void Frame()
        {
            var all = Live<Component>();
            foreach (var c in all) Run(c, null);
            foreach (var c in all) Run(c, "FixedUpdate");
            Physics2D.Step();
            Mouse();
            foreach (var c in Live<Component>()) Run(c, "Update");
            foreach (var (b, e) in coroutines.ToArray())
                if (!(e.Current is WaitForSeconds w && Time.time < w.until) && !e.MoveNext()) coroutines.Remove((b, e));
            EndFrame();
            Time.time += Time.deltaTime;
        }

        /// <summary>Destroys what was destroyed this frame and loads the scene that was asked for.</summary>
        public static void EndFrame()
        {
            foreach (var o in doomed)
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            doomed.Clear();
            coroutines.RemoveAll(c => c.b.gameObject.destroyed);
            Physics2D.Contacts(true);
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
        }

        static void Mouse()
        {
            bool down = Input.GetMouseButton(0);
            if (down && !mouseWas && Camera.main)
            {
                Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mouseTarget = Physics2D.Colliders().FirstOrDefault(c => !c.isTrigger && Physics2D.Over(c, p, 0))?.gameObject;
                mouseTarget?.Send("OnMouseDown");
            }
            if (!down && mouseWas && mouseTarget) mouseTarget.Send("OnMouseUp");
            mouseWas = down;
        }
    }

    public static class Physics2D
    {
        internal static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        internal static IEnumerable<CircleCollider2D> Colliders() => Engine.Live<CircleCollider2D>().Where(c => c.enabled);

        internal static bool Over(CircleCollider2D c, Vector2 p, float radius) =>
            (p - (Vector2)c.transform.position).magnitude < c.radius * c.transform.localScale.x + radius;

        /// <summary>
        /// Only enabled circle colliders are tested and the mask has no default, unlike Unity's
        /// OverlapPoint, which checks every Collider2D shape and makes the layer mask optional.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) =>
            Colliders().FirstOrDefault(c => (layerMask >> c.gameObject.layer & 1) != 0 && Over(c, point, 0));

        internal static void Step()
        {
            foreach (var rb in Engine.Live<Rigidbody2D>())
            {
                // Velocity changes only by the force and torque gathered this step, with no
                // gravity and no pushing apart of overlapping bodies, unlike Unity's Rigidbody2D,
                // which applies gravity and resolves collisions.
                rb.velocity += rb.force * (Time.fixedDeltaTime / rb.mass);
                rb.spin += rb.torque * (Time.fixedDeltaTime / rb.mass) * 180 / Mathf.PI;
                rb.force = Vector2.zero;
                rb.torque = 0;
                rb.transform.position += (Vector3)(rb.velocity * Time.fixedDeltaTime);
                rb.transform.Rotate(new Vector3(0, 0, rb.spin * Time.fixedDeltaTime), Space.World);
            }
            Contacts(false);
        }

        /// <summary>Sends the messages of contacts that began or ended; at a frame's end, only the ends.</summary>
        internal static void Contacts(bool endsOnly)
        {
            var all = Colliders().ToArray();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].GetComponent<Rigidbody2D>() != null || all[j].GetComponent<Rigidbody2D>() != null)
                        && Over(all[i], all[j].transform.position, all[j].radius * all[j].transform.localScale.x)
                        && (!endsOnly || contacts.Contains((all[i], all[j]))))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in contacts.Except(now).ToArray())
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.Send("OnTriggerExit2D", b);
                    b.gameObject.Send("OnTriggerExit2D", a);
                }
            // Only enter messages and trigger exits are sent: nothing sends OnCollisionExit2D or
            // any Stay message, unlike Unity, which sends all of these.
            foreach (var (a, b) in now.Except(contacts).ToArray())
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.Send("OnTriggerEnter2D", b);
                    b.gameObject.Send("OnTriggerEnter2D", a);
                }
                else
                {
                    a.gameObject.Send("OnCollisionEnter2D", new Collision2D { collider = b });
                    b.gameObject.Send("OnCollisionEnter2D", new Collision2D { collider = a });
                }
            contacts = now;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame; an index not in the build settings is reported and ignored.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < Engine.Scenes.Count) Engine.pendingScene = sceneBuildIndex;
            else Console.WriteLine($"scene: {sceneBuildIndex} is not in the build settings");
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}
