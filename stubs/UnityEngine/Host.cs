// Stand-in for the Unity engine (not Unity's code): the player loop, the lifecycle messages,
// coroutines, scene loading and the contacts that the host reports in place of collision detection.
// `Host` is the stand-in's own face to the program that plays the host's part (the example, the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Unscaled length of one frame.</summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> loaded = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static bool loading;
        internal static string pendingScene;

        static readonly List<MonoBehaviour> looped = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Every object of the scene and of the kept roots, parents before children.</summary>
        public static IEnumerable<GameObject> All()
        {
            var stack = new Stack<Transform>(roots.Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        /// <summary>Builds the named scene at once: objects are created and wired first, then the
        /// active ones are woken, as a scene file loads.</summary>
        public static void Load(string name)
        {
            // Unity logs a scene it can't load as an error; here the line arrives as LogType.Log.
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            loading = true;
            loaded.Clear();
            try { build(); }
            finally { loading = false; }
            foreach (var g in loaded.ToArray())
                if (!g.destroyed && g.transform.parent == null && g.activeSelf) Propagate(g, true);
        }

        // ---- lifecycle ----

        internal static void Register(Component c)
        {
            if (c is Rigidbody r) bodies.Add(r);
            // Only Update and FixedUpdate are looped, so LateUpdate, which Unity calls after every
            // Update, never runs here.
            if (c is MonoBehaviour b && (Method(b.GetType(), "Update") != null || Method(b.GetType(), "FixedUpdate") != null))
                looped.Add(b);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Sends a message as Unity does; an exception is logged and the loop goes on.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var m = Method(b.GetType(), message);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Propagate(GameObject g, bool active)
        {
            if (loading || g.destroyed) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (active) Activated(b);
                    else Deactivated(b);
                }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, active);
        }

        /// <summary>Awake once at the first activation, then OnEnable when enabled.</summary>
        internal static void Activated(MonoBehaviour b)
        {
            if (loading || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.isEnabled && b.gameObject.activeInHierarchy) Enabled(b);
        }

        internal static void Enabled(MonoBehaviour b)
        {
            Send(b, "OnEnable");
            if (!b.started) pendingStart.Add(b);
        }

        static void Deactivated(MonoBehaviour b)
        {
            StopRoutines(b, null);
            if (b.awoken && b.isEnabled) Send(b, "OnDisable");
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var b = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (b.started || !b.isActiveAndEnabled || b.gameObject.destroyed) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            if (g.activeInHierarchy) Propagate(g, false);
            MarkDestroyed(g.transform);
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            roots.Remove(g);
            looped.RemoveAll(b => b.gameObject.destroyed);
            bodies.RemoveAll(r => r.gameObject.destroyed);
            pendingStart.RemoveAll(b => b.gameObject.destroyed);
        }

        static void MarkDestroyed(Transform t)
        {
            t.gameObject.destroyed = true;
            foreach (var child in t.children) MarkDestroyed(child);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, string name, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, name = name, routine = routine };
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (var co in routines)
                if (co.owner == owner && (name == null || co.name == name)) co.done = true;
        }

        /// <summary>Runs the coroutine to its next yield; a wait counts from the moment it is yielded.</summary>
        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                return;
            }
            co.frame = Time.frameCount;
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.until = Time.now + w.seconds; break;
                case WaitForSecondsRealtime r: co.until = Time.real + r.waitTime; break;
            }
        }

        static bool Ready(Coroutine co)
        {
            const double epsilon = 1e-6;
            switch (co.routine.Current)
            {
                case WaitForSeconds _: return Time.now + epsilon >= co.until;
                case WaitForSecondsRealtime _: return Time.real + epsilon >= co.until;
                // Any other yield waits exactly one frame, including a Coroutine returned by
                // StartCoroutine, while Unity resumes after a yielded Coroutine only once that
                // coroutine has finished.
                default: return Time.frameCount > co.frame;
            }
        }

        // ---- the player loop ----

        /// <summary>One frame: fixed steps over scaled time (FixedUpdate, then Rigidbody
        /// integration), Update, coroutines, then what waits for the end of the frame.</summary>
        public static void Frame()
        {
            Time.real += FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.now += Time.frameDelta;
            RunStarts();
            // Unlike Unity's Time.maximumDeltaTime, nothing caps how many fixed steps one frame
            // runs: with timeScale 10, a 0.02 s frame adds 0.2 s of scaled time and runs ten steps
            // of 0.02 s.
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-9)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (var b in looped.ToArray())
                    if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
                foreach (var r in bodies.ToArray())
                    if (r.gameObject.activeInHierarchy) r.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            RunStarts();
            foreach (var b in looped.ToArray())
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (var co in routines.ToArray())
                if (!co.done && Ready(co)) Step(co);
            routines.RemoveAll(c => c.done);

            foreach (var g in destroyQueue.ToArray()) DestroyNow(g);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                foreach (var root in roots.ToArray()) if (!root.keep) DestroyNow(root);
                Load(name);
            }
            Input.tapped = false;
            Time.frameCount++;
        }

        /// <summary>Runs frames for the given seconds of real (unscaled) time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        /// <summary>Two objects meet, as the physics engine would report it: OnTriggerEnter when
        /// either collider is a trigger, else OnCollisionEnter, to the behaviours of both. False when
        /// either object is inactive or has no enabled collider.</summary>
        public static bool Meet(GameObject a, GameObject b)
        {
            var ca = a.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
            var cb = b.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
            // Unity sends these messages only when at least one of the two objects has a Rigidbody
            // and their layers may collide; this call needs no Rigidbody and checks no layers.
            if (ca == null || cb == null || !a.activeInHierarchy || !b.activeInHierarchy) return false;
            bool trigger = ca.isTrigger || cb.isTrigger;
            Deliver(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)cb : new Collision(cb));
            Deliver(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)ca : new Collision(ca));
            return true;
        }

        static void Deliver(GameObject g, string message, object arg)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && g.activeInHierarchy) Send(b, message, arg);
        }

        /// <summary>A touch on the screen, held for the next frame.</summary>
        public static void Tap(float x, float y)
        {
            Input.tapped = true;
            Input.mouse = new Vector3(x, y, 0);
        }

        /// <summary>The phone's sideways tilt, held until changed.</summary>
        public static void Tilt(float x) => Input.tilt = new Vector3(x, 0, 0);

        public static void Quit()
        {
            foreach (var g in All().Where(g => g.activeInHierarchy).ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b) Send(b, "OnApplicationQuit");
        }

        /// <summary>Clears the whole world, kept roots and PlayerPrefs too, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            routines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            PlayerPrefs.DeleteAll();
            RenderSettings.skybox = new Material();
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Time.now = Time.real = Time.fixedNow = 0;
            Input.tapped = false;
            Input.tilt = Vector3.zero;
        }

        // ---- Instantiate ----

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            var clone = CloneTree(source, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                clone.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.transform.children.ToArray())
            {
                var childClone = CloneTree(child.gameObject, map, pairs);
                childClone.transform.SetParent(clone.transform, false);
                childClone.transform.localPosition = child.localPosition;
                childClone.transform.localRotation = child.localRotation;
            }
            return clone;
        }

        /// <summary>The game's scripts get their public fields copied, as Unity serializes them; the
        /// engine's own components get all their state.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).isEnabled = fb.isEnabled;
            bool engine = from.GetType().Assembly == typeof(Host).Assembly;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Private [SerializeField] fields, which Unity copies, keep their defaults in the
                // clone here, and public fields that Unity skips, such as [NonSerialized] ones or
                // a Dictionary, are still set. Any reference that is neither a Unity object nor an
                // array, such as a List, ends up shared by the original and the clone, while Unity
                // gives the clone its own copy.
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engine ? BindingFlags.NonPublic : 0);
                foreach (var f in t.GetFields(flags))
                    if (!f.IsInitOnly) f.SetValue(to, MapValue(f.GetValue(from), map));
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// In Unity this class is a CustomYieldInstruction with keepWaiting; here it is a plain class,
    /// and only Host's Ready checks it.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public static class Time
    {
        internal static double now, real, fixedNow;
        internal static float frameDelta;
        internal static bool inFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
        /// <summary>In FixedUpdate this is the fixed step, as in Unity.</summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
    }

    public static class Input
    {
        internal static bool tapped;
        internal static Vector3 mouse, tilt;
        public static bool GetMouseButtonDown(int button) => button == 0 && tapped;
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Unity's acceleration includes gravity, about 1 g spread over the device's axes when it
        /// is at rest; here x is whatever Tilt last set, and y and z stay 0.
        /// </summary>
        public static Vector3 acceleration => tilt;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects, all but the kept roots, are
        /// destroyed and the scene is built again by its registered builder.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}
