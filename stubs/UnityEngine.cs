// Stand-in for the Unity engine, written for this project: the objects, transforms, maths, time and input
// that the game's scripts, the example and the tests call. No rendering; Host.cs plays the engine's loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// This stub makes a new, active object holding only a fresh component of the original's
        /// type, with default fields. Unity copies the whole object, its components, children and
        /// field values.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
        {
            GameObject copy = new GameObject(original.gameObject.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)copy.AddComponent(original.GetType());
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            List<GameObject> changed = new List<GameObject>();
            foreach (GameObject g in Tree())
                if (g.activeInHierarchy != value) changed.Add(g);
            activeSelf = value;
            foreach (GameObject g in changed)
                if (g.activeInHierarchy == value)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken && b.enabled) Host.Call(b, value ? "OnEnable" : "OnDisable", null);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Tree()) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject g in Tree())
                if (g.activeInHierarchy && g.GetComponent<T>() != null) return g.GetComponent<T>();
            return default;
        }

        public static GameObject Find(string name) => scene.Find(g => g.activeInHierarchy && g.name == name);

        /// <summary>
        /// In this stub a method name that no component has is ignored, and components that are not
        /// MonoBehaviours are called too. Unity's SendMessage reaches only MonoBehaviours and by
        /// default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray()) Host.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localOffset;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // World position here is the parent's position plus an offset, ignoring the parent's
            // rotation and scale, and rotation does not follow the parent; in Unity both follow a
            // rotated parent.
            get { return parentTransform == null ? localOffset : parentTransform.position + localOffset; }
            set { localOffset = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public float magnitude => Mathf.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public void Normalize() { this = normalized; }

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // The turn (yaw, then pitch) that points forward along the given direction, with no roll.
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            float pitch = -(float)Math.Asin(f.y) / 2f, yaw = (float)Math.Atan2(f.x, f.z) / 2f;
            float sx = (float)Math.Sin(pitch), cx = (float)Math.Cos(pitch), sy = (float)Math.Sin(yaw), cy = (float)Math.Cos(yaw);
            return new Quaternion(cy * sx, sy * cx, -sy * sx, cy * cx);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public const float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        internal static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        /// <summary>
        /// This stub returns the host's value at once. Unity's GetAxis smooths keyboard input over
        /// time according to the axis settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// This stub prints only the message, where Unity logs the whole exception with its stack
        /// trace.
        /// </summary>
        public static void LogException(Exception exception, Object context) { Console.WriteLine(exception.Message); }
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }
}
