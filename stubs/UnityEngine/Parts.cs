// A stand-in for Unity's engine, not Unity itself: input, time, camera, physics parts, audio,
// animation, particles and the rest that the scripts name. It has no screen and no speakers:
// what it would play or show, it prints.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { A, D, S, W }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    /// <summary>What the host sets for the frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool mouseButton;
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseButton;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 in this stub, unlike Unity, where it is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public class Camera : Behaviour
    {
        /// <summary>The fixed screen, in pixels.</summary>
        const int width = 800, height = 600;
        public float orthographicSize = 5;

        /// <summary>
        /// Cameras are matched by tag alone here, while Unity's Camera.main takes the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / height;
            var c = transform.position;
            return new Vector3(c.x + (position.x - width / 2) * unit, c.y + (position.y - height / 2) * unit, c.z + position.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity;
        internal Vector2 force;
        internal float torque, spin;

        public void AddForce(Vector2 force) => this.force += force;
        public void AddTorque(float torque) => this.torque += torque;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class LayerMask
    {
        /// <summary>The project's layers: 8 is "meteor", 9 is "interactable".</summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "meteor", "interactable" };

        /// <summary>
        /// In this stub a name not in the table adds 1 &lt;&lt; -1, the sign bit, and a repeated
        /// name is added twice, unlike Unity, which skips unknown names and ORs the bits.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << Array.IndexOf(layers, n));
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;

        public void Play() => Console.WriteLine($"audio: play {clip?.name}{(loop ? " (looped)" : "")}");
        public void Stop() => Console.WriteLine($"audio: stop {clip?.name}");
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) => Console.WriteLine($"animator {gameObject.name}: play {stateName}");
    }

    /// <summary>Plays from the start; alive until its duration has passed (never while it loops) or until Stop.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        float start;
        bool stopped;

        void Awake() => start = Time.time;

        public bool IsAlive(bool withChildren) => !stopped && (loop || Time.time - start < duration);
        public void Stop(bool withChildren) => stopped = true;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.Prefabs.TryGetValue(path, out var o) ? o as T : null;
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("application: quit");
            Engine.quit = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float until;

        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }
}

namespace UnityEngine.EventSystems
{
    // CameraMovement.IsPointerOverUIObject names these and nothing calls it: the stand-in has no UI to hit.
    public class EventSystem
    {
        public static EventSystem current;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { }
}

namespace UnityEngine.UI
{
    // src/ only names this namespace.
    public class Button { }
}
