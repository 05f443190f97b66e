// A stand-in for Unity's engine, not Unity itself: objects, components, scripts and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Q = System.Numerics.Quaternion;
using N = System.Numerics.Vector3;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool destroyedNow => false;

        public static void Destroy(Object obj)
        {
            // Only a GameObject is queued here, and a component passed in is ignored, unlike
            // Unity, which removes that component.
            if (obj is GameObject o) Engine.doomed.Add(o);
        }

        /// <summary>Copies an object with its components and their field values, then wakes it.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject;
            // Field values are copied shallowly in this stub, so a list field is shared with the
            // original, and a component passed as original throws. Unity copies serialized data
            // and accepts a component.
            var copy = (GameObject)source.MemberwiseClone();
            copy.name += "(Clone)";
            copy.asset = false;
            copy.components = source.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            foreach (var c in copy.components) c.gameObject = copy;
            copy.transform = copy.GetComponent<Transform>();
            Engine.objects.Add(copy);
            copy.Wake();
            return copy as T;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyedNow;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed, asset;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; internal set; }

        internal override bool destroyedNow => destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            // Deactivating sends no OnDisable in this stub, unlike Unity; it only drops the
            // object's coroutines.
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Send("OnEnable");
            else Engine.coroutines.RemoveAll(c => c.b.gameObject == this);
        }

        /// <summary>Also adds what RequireComponent names; in a running scene, Awake and OnEnable run at once.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            // Awake and OnEnable run even on an inactive object in this stub, whereas Unity defers
            // them until the object is active.
            if (!Engine.building && !asset)
            {
                Engine.Send(c, "Awake");
                Engine.Send(c, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal void Send(string message, object arg = null)
        {
            if (!destroyed)
                foreach (var c in components.ToArray()) Engine.Send(c, message, arg);
        }

        internal void Wake()
        {
            foreach (var c in components.ToArray())
            {
                Engine.Send(c, "Awake");
                Engine.Send(c, "OnEnable");
            }
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        internal override bool destroyedNow => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the named method to its first yield now, and the rest in the frames that follow.</summary>
        public void StartCoroutine(string methodName)
        {
            var e = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
            if (e.MoveNext()) Engine.coroutines.Add((this, e));
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Q rotation = Q.Identity;

        /// <summary>Unity's order: z first, then x, then y.</summary>
        public Vector3 eulerAngles { set => rotation = Euler(value); }
        public Vector3 localEulerAngles { set => eulerAngles = value; }
        public Vector3 up => Direction(new Vector3(0, 1, 0));
        public Vector3 right => Direction(new Vector3(1, 0, 0));

        static Q Euler(Vector3 e) => Q.CreateFromYawPitchRoll(e.y * Mathf.PI / 180, e.x * Mathf.PI / 180, e.z * Mathf.PI / 180);
        static Vector3 Turn(Vector3 v, Q q) { var t = N.Transform(new N(v.x, v.y, v.z), q); return new Vector3(t.X, t.Y, t.Z); }
        Vector3 Direction(Vector3 v) => Turn(v, rotation);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) =>
            rotation = relativeTo == Space.Self ? rotation * Euler(eulers) : Euler(eulers) * rotation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Q.CreateFromAxisAngle(N.Normalize(new N(axis.x, axis.y, axis.z)), angle * Mathf.PI / 180);
            position = point + Turn(position - point, q);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? Direction(translation) : translation;
    }
}
