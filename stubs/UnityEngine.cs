// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which does not run here:
// only the members that the scripts call, and in Engine the engine's own part, one physics step a call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object { public string name; }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<MonoBehaviour> behaviours => components.OfType<MonoBehaviour>();
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string value) { return tag == value; }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) { Engine.Run(routine); }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Transform parent { get; private set; }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Unlike Unity, the child stays in a previous parent's list here, and a null parent throws
        /// instead of moving the object to the root.
        /// </summary>
        public void SetParent(Transform value) { parent = value; value.children.Add(this); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Rigidbody : Component { public bool isKinematic; }
    public class Collider : Component { }
    public class Collision { public GameObject gameObject { get; internal set; } }
    public class Texture : Object { }
    public class Material : Object { public Texture mainTexture; }
    public class MeshRenderer : Component { public bool enabled = true; public Material[] materials; }
    public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    public static class Debug { public static void Log(object message) { System.Console.WriteLine(message); } }

    public static class Mathf
    {
        public static float Clamp01(float value) { return System.Math.Clamp(value, 0f, 1f); }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return System.Math.Abs(target - current) <= maxDelta ? target : current + System.Math.Sign(target - current) * maxDelta;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Here Update sees the fixed step scaled by timeScale, 0.02 s at full speed, unlike Unity,
        /// where Update's deltaTime is the frame time.
        /// </summary>
        public static float deltaTime => Engine.FixedStep * timeScale;
        public static float unscaledDeltaTime => Engine.FixedStep;
    }

    /// <summary>
    /// The engine's own part, for the host and the tests: the scene's objects, what the host put a body into, and Step,
    /// which plays one physics step of game time in the engine's order.
    /// </summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(IEnumerator routine, float due)> waiting = new List<(IEnumerator, float)>();
        static readonly List<Contact> contacts = new List<Contact>();
        static readonly List<(GameObject body, GameObject other)> bumps = new List<(GameObject, GameObject)>();
        static float time;

        class Contact { public GameObject body; public Collider zone; public bool entered, left; }

        public static void NewScene() { objects.Clear(); waiting.Clear(); contacts.Clear(); bumps.Clear(); }
        public static void Enter(GameObject body, Collider zone) { contacts.Add(new Contact { body = body, zone = zone }); }
        public static void Exit(GameObject body) { contacts.Where(c => c.body == body).ToList().ForEach(c => c.left = true); }
        public static void Collide(GameObject body, GameObject other) { bumps.Add((body, other)); }

        public static void Step()
        {
            List<MonoBehaviour> live;
            while ((live = Live()).Any(b => !b.started))
            {
                foreach (var b in live.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
                foreach (var b in live.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            }
            if (Time.timeScale != 0)
            {
                time += FixedStep * Time.timeScale;
                foreach (var b in Live().Where(b => b.started)) Call(b, "FixedUpdate");
                foreach (var c in contacts.ToList())
                {
                    // Trigger and collision messages go only to the body here; Unity also sends
                    // them to the other object.
                    if (c.left) { contacts.Remove(c); Message(c.body, "OnTriggerExit", c.zone); continue; }
                    if (!c.entered) { c.entered = true; Message(c.body, "OnTriggerEnter", c.zone); }
                    Message(c.body, "OnTriggerStay", c.zone);
                }
                foreach (var (body, other) in bumps) Message(body, "OnCollisionEnter", new Collision { gameObject = other });
                bumps.Clear();
            }
            foreach (var b in Live().Where(b => b.started)) Call(b, "Update");
            foreach (var w in waiting.Where(w => w.due <= time).ToList()) { waiting.Remove(w); Run(w.routine); }
        }

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext()) waiting.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>
        /// Disabled behaviours still get FixedUpdate and Update here, unlike Unity, which skips a
        /// MonoBehaviour whose enabled is false.
        /// </summary>
        static List<MonoBehaviour> Live() { return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.behaviours).ToList(); }

        static void Message(GameObject target, string message, object arg)
        {
            if (target.activeInHierarchy) foreach (var b in target.behaviours.ToList()) Call(b, message, arg);
        }

        static void Call(MonoBehaviour b, string message, object arg = null)
        {
            var method = b.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            method?.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1f;
        /// <summary>
        /// The color starts as transparent black here, while a Unity Image starts white.
        /// </summary>
        public Color color;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.SceneManagement { }
