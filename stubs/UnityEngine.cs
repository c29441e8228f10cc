// A stand-in for the Unity engine: only what src/ calls, written from its callers, plus
// Engine.Step, which runs one frame as the engine would. No rendering; audio prints a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using N = System.Numerics;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        internal virtual bool Gone => false;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object
        {
            // Copies only the name with (Clone), the tag, the collider radius and fresh components
            // of the prefab's listed types with default fields. Unity's Instantiate copies every
            // component's values, the transform and the children, and takes any Object, not only a
            // GameObject.
            GameObject prefab = original as GameObject;
            GameObject copy = new GameObject(prefab.name + "(Clone)") { tag = prefab.tag };
            foreach (Type kind in prefab.kinds)
                copy.AddComponent(kind);
            if (prefab.radius > 0)
                copy.AddComponent<Collider2D>().radius = prefab.radius;
            return copy as T;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // A Component passed here is ignored; Unity's Destroy removes that component alone.
            if (obj is GameObject go && !go.Gone)
                Engine.dying.Add(go);
        }

        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();
        internal Type[] kinds = new Type[0];
        internal float radius;
        internal bool dead;
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Engine.scene.Add(this);
        }

        internal override bool Gone => dead;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        /// <summary>
        /// Sets only this object's flag: children stay active and no OnEnable or OnDisable is sent,
        /// unlike Unity, where deactivating a parent deactivates its whole hierarchy.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component AddComponent(Type kind)
        {
            Component c = (Component)Activator.CreateInstance(kind);
            c.gameObject = this;
            components.Add(c);
            // No Awake is sent; Unity calls Awake inside AddComponent, before it returns.
            if (c is MonoBehaviour b)
                Engine.starting.Add(b);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal override bool Gone => gameObject.Gone;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { owner = this, steps = routine };
            if (r.Next())
                Engine.routines.Add(r);
        }
    }

    public class Transform
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.Euler(0, 0, 0);

        // A child keeps its place relative to its parent.
        public Vector3 position
        {
            // Adds only the parent's position; Unity also applies the parent's rotation and scale,
            // and rotation here is not combined with the parent's either.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 up => rotation * Vector3.up;
    }

    public class Collider2D : Component { public float radius; }
    public class SpriteRenderer : Component { public int sortingOrder; public bool enabled = true; }

    public class Animator : Component
    {
        public string lastTrigger;
        /// <summary>
        /// Only records the name of the last trigger; Unity's Animator uses it to move through its
        /// state machine.
        /// </summary>
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object { public float length; }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public float pitch = 1, volume = 1;

        public void Play()
        {
            // isPlaying stays true until Stop, even after a clip that does not loop has ended, and
            // pitch is ignored; in Unity isPlaying turns false when playback ends.
            isPlaying = true;
            Console.WriteLine($"sound: {clip.name} at volume {volume}");
        }

        public void Stop() => isPlaying = false;
    }

    public class AssetBundle : Object { public void Unload(bool unloadAllLoadedObjects) { } }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Resources
    {
        record Prefab(string tag, float radius, string[] components);

        // A prefab is Resources/<path>.json, a sound Resources/<path>.wav; null when missing.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path) + (typeof(T) == typeof(AudioClip) ? ".wav" : ".json");
            if (!File.Exists(file))
                return null;
            if (typeof(T) == typeof(AudioClip))
            {
                byte[] wav = File.ReadAllBytes(file);
                return new AudioClip { name = Path.GetFileName(path), length = BitConverter.ToInt32(wav, 40) / (float)BitConverter.ToInt32(wav, 28) } as T;
            }
            Prefab p = JsonSerializer.Deserialize<Prefab>(File.ReadAllText(file));
            GameObject prefab = new GameObject(Path.GetFileName(path)) { tag = p.tag ?? "Untagged", radius = p.radius };
            prefab.kinds = p.components.Select(n => AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(n) ?? a.GetType("UnityEngine." + n)).First(t => t != null)).ToArray();
            Engine.scene.Remove(prefab);
            return prefab as T;
        }
    }

    public static class PlayerPrefs
    {
        const string File = "playerprefs.txt";

        static Dictionary<string, string> Read() => System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => Read().TryGetValue(key, out string v) ? int.Parse(v) : 0;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            System.IO.File.WriteAllLines(File, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
    public static class Time { public static float deltaTime; }

    public static class Random
    {
        static System.Random _random = new System.Random();
        public static int Range(int min, int max) => _random.Next(min, max);
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public static float Cos(float f) => MathF.Cos(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 V => new N.Vector3(x, y, z);
        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 right => new Vector3(1, 0);
        /// <summary>
        /// A zero vector gives NaN components here; Unity's normalized gives the zero vector for a
        /// very small one.
        /// </summary>
        public Vector3 normalized => new Vector3(N.Vector3.Normalize(V));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.V + b.V);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.V - b.V);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        N.Quaternion q;
        Quaternion(N.Quaternion q) => this.q = q;

        // Degrees, applied about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y / Mathf.Rad2Deg, x / Mathf.Rad2Deg, z / Mathf.Rad2Deg));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            N.Vector3 a = N.Vector3.Normalize(from.V), b = N.Vector3.Normalize(to.V), axis = N.Vector3.Cross(a, b);
            float angle = MathF.Acos(Math.Clamp(N.Vector3.Dot(a, b), -1, 1));
            return new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.Length() > 1e-6f ? N.Vector3.Normalize(axis) : N.Vector3.UnitZ, angle));
        }

        public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(N.Vector3.Transform(v.V, r.q));
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public double until;

        public bool Next()
        {
            if (!steps.MoveNext())
                return false;
            until = Engine.now + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }
    }

    /// <summary>
    /// The stand-in's frame loop: the start and the tests call Step once a frame.
    /// </summary>
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        internal static List<MonoBehaviour> starting = new List<MonoBehaviour>();
        internal static List<GameObject> dying = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static double now;
        static HashSet<(GameObject, GameObject)> _touching = new HashSet<(GameObject, GameObject)>();

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            GameObject[] updating = scene.ToArray();
            MonoBehaviour[] started = starting.ToArray();
            starting.Clear();
            // Start runs even for components on inactive objects; Unity waits until the object is
            // active and the component is enabled.
            foreach (MonoBehaviour b in started.Where(b => b != null))
                Send(b, "Start");
            foreach (GameObject g in updating.Where(g => g.activeSelf && g != null))
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                    Send(b, "Update");
            foreach (Routine r in routines.ToArray())
                if (r.owner == null || now >= r.until && !r.Next())
                    routines.Remove(r);
            FairyGUI.Transition.Advance(deltaTime);
            Touch();
            while (dying.Count > 0)
            {
                GameObject[] dead = dying.ToArray();
                dying.Clear();
                foreach (GameObject g in dead)
                    Kill(g);
            }
        }

        // Each pair of active colliders that has come to overlap gets OnTriggerEnter2D once.
        static void Touch()
        {
            GameObject[] bodies = scene.Where(g => g.activeSelf && g.GetComponent<Collider2D>() != null).ToArray();
            HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
            for (int i = 0; i < bodies.Length; i++)
                for (int j = i + 1; j < bodies.Length; j++)
                {
                    GameObject a = bodies[i], b = bodies[j];
                    Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
                    if (N.Vector2.Distance(new N.Vector2(a.transform.position.x, a.transform.position.y),
                            new N.Vector2(b.transform.position.x, b.transform.position.y)) >= ca.radius + cb.radius)
                        continue;
                    touching.Add((a, b));
                    if (_touching.Contains((a, b)))
                        continue;
                    Trigger(a, cb);
                    Trigger(b, ca);
                }
            _touching = touching;
        }

        static void Trigger(GameObject g, Collider2D other)
        {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                Send(m, "OnTriggerEnter2D", other);
        }

        static void Kill(GameObject g)
        {
            if (g.dead)
                return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>())
                Send(m, "OnDestroy");
            g.dead = true;
            scene.Remove(g);
            foreach (GameObject child in scene.Where(c => c.transform.parent == g.transform).ToArray())
                Kill(child);
        }

        static void Send(MonoBehaviour target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
