// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.AI), which cannot run here.
// A plain object model with a frame loop, input, PlayerPrefs and axis-aligned box physics, just enough for the
// game's scripts to run on .NET. The host (the example program or a test) builds objects in code and calls
// Engine.Frame to run one frame; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        internal N.Vector3 V => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.V + b.V);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.V - b.V);
        public static Vector3 operator *(Vector3 a, float d) => From(a.V * d);
        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.V, b.V);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => From(N.Vector3.Lerp(a.V, b.V, Math.Clamp(t, 0, 1)));
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        const float Deg = MathF.PI / 180;
        internal N.Quaternion q;
        Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        // Unity's order: z first, then x, then y; System.Numerics composes roll, pitch and yaw the same way.
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion Inverse(Quaternion rotation) => new Quaternion(N.Quaternion.Inverse(rotation.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.V, rotation.q));

        public Vector3 eulerAngles
        {
            get
            {
                float x = q.X, y = q.Y, z = q.Z, w = q.W;
                float sinX = -2 * (y * z - w * x);
                return new Vector3(Wrap(MathF.Asin(Math.Clamp(sinX, -1, 1))),
                    Wrap(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    Wrap(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }

        static float Wrap(float radians) => (radians / Deg % 360 + 360) % 360;
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }

    public struct LayerMask { public int value; }

    public class Object
    {
        public virtual string name { get; set; }
        /// <summary>
        /// Only a null check here, whereas Unity's conversion also gives false for a destroyed
        /// object.
        /// </summary>
        public static implicit operator bool(Object o) => (object)o != null;
        public override string ToString() => name;
    }

    public class Material : Object { }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag, whereas Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position and rotation, as in the engine.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.rotation * localPosition + parent.position;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Transform GetChild(int index) => children[index];
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }

    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        public bool enabled = true;
        public Material[] materials { get => (Material[])_materials.Clone(); set => _materials = value; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set and not reset, for the host to read.</summary>
        public readonly HashSet<string> triggers = new HashSet<string>();
        /// <summary>
        /// A trigger stays set until it is reset, whereas in Unity a transition that uses the
        /// trigger also clears it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    /// <summary>Its bounds are an axis-aligned box around its object, whatever the rotation.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        internal virtual Vector3 HalfSize => Vector3.zero;
        internal Vector3 Min => transform.position + center - HalfSize;
        internal Vector3 Max => transform.position + center + HalfSize;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 HalfSize => size * 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float height = 2, radius = 0.5f;
        internal override Vector3 HalfSize => new Vector3(radius, height / 2, radius);
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>The nearest collider that the ray enters within maxDistance; one that holds the origin is passed over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            N.Vector3 o = origin.V, d = N.Vector3.Normalize(direction.V);
            foreach (var c in Engine.Active<Collider>())
            {
                N.Vector3 lo = c.Min.V, hi = c.Max.V;
                if (N.Vector3.Clamp(o, lo, hi) == o) continue;
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    if (d[i] == 0)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = -1;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { point = Vector3.From(o + d * near), distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> down = new HashSet<string>();
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        /// <summary>Host side: an axis keeps the value set; a pressed button is down for the next frame only.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressButton(string buttonName) => down.Add(buttonName);
        internal static void EndFrame() => down.Clear();
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for this run only, whereas Unity also writes the values to disk.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) => values.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting, and execution goes on. A Unity player shuts down, and in the
        /// editor Unity ignores Quit.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// An empty body, whereas Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>The host's side of the engine: one call runs one frame.</summary>
    public static class Engine
    {
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float wakeAt)> routines = new();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frameCount;
        internal static bool inFrame;

        /// <summary>Start for new scripts, contacts, Update, agents, coroutines, LateUpdate; a scene load asked for lands at the end.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frameCount++;
            inFrame = true;
            foreach (var b in Active<MonoBehaviour>().Where(b => !b.started && b.enabled))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            Contacts();
            foreach (var b in Active<MonoBehaviour>().Where(b => b.started)) Call(b, "Update", null);
            foreach (var agent in Active<NavMeshAgent>()) agent.Step();
            foreach (var r in routines.ToList().Where(r => r.frame < frameCount && Time.time >= r.wakeAt))
            {
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
            foreach (var b in Active<MonoBehaviour>().Where(b => b.started)) Call(b, "LateUpdate", null);
            Input.EndFrame();
            inFrame = false;
            SceneManager.LoadPending();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, frameCount, routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0));
        }

        internal static void Clear()
        {
            GameObject.all.Clear();
            routines.Clear();
            touching.Clear();
        }

        internal static List<T> Active<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        static Transform Root(Component c)
        {
            var t = c.transform;
            while (t.parent != null) t = t.parent;
            return t;
        }

        static bool Touch(Collider a, Collider b)
        {
            N.Vector3 aMin = a.Min.V, aMax = a.Max.V, bMin = b.Min.V, bMax = b.Max.V;
            return aMin.X <= bMax.X && bMin.X <= aMax.X && aMin.Y <= bMax.Y && bMin.Y <= aMax.Y && aMin.Z <= bMax.Z && bMin.Z <= aMax.Z;
        }

        static void Contacts()
        {
            var colliders = Active<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            // Any two colliders on different roots exchange messages here. Unity sends collision
            // and trigger messages only when one of the two has a Rigidbody.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Root(colliders[i]) != Root(colliders[j]) && Touch(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            foreach (var pair in now) Contact(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.Except(now)) Contact(pair, "Exit");
            touching = now;
        }

        static void Contact((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            void Tell(Collider to, Collider other)
            {
                foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Call(b, message, trigger ? other : new Collision { collider = other });
            }
            Tell(pair.a, pair.b);
            Tell(pair.b, pair.a);
        }

        /// <summary>Messages are found by name, private ones too; an inactive object or a disabled script gets none.</summary>
        static void Call(MonoBehaviour b, string message, object argument)
        {
            // A disabled script gets no contact message here, whereas Unity still sends trigger
            // and collision messages to disabled scripts.
            if (!b.enabled || !b.gameObject.activeInHierarchy) return;
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        static string pending;

        /// <summary>Raised after a load has destroyed every object, so that the host builds the scene.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            // Outside a frame the scene is swapped during this call, whereas Unity's LoadScene
            // does not load before the next frame.
            if (!Engine.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            // Objects are dropped without OnDestroy, which Unity calls on each script of an object
            // it unloads.
            Engine.Clear();
            active = new Scene { name = pending };
            pending = null;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>No navigation mesh: unless stopped, the agent walks straight toward its destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Step()
        {
            if (isStopped || !enabled || destination == null) return;
            Vector3 from = transform.position, to = destination.Value;
            float left = Vector3.Distance(from, to), step = speed * Time.deltaTime;
            // The agent moves at full speed from its first step, whereas a Unity agent speeds up
            // according to its acceleration setting.
            transform.position = left <= step ? to : from + (to - from) * (step / left);
        }
    }
}
