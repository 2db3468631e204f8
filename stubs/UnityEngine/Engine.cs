// Stand-in for the Unity engine: the frame loop, scenes, lifecycle messages, coroutines, Instantiate and Destroy,
// and the engine's static services (Time, Input, Application, Screen, PlayerPrefs, Debug).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers a builder for each scene, builds prefabs out of the scene,
    /// starts the first scene and runs the frames.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static List<Tuple<string, AsyncOperation>> loads = new List<Tuple<string, AsyncOperation>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static int building;
        static int frame;

        /// <summary>Set by Application.Quit: the host's run ends.</summary>
        public static bool quit;

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>A root object kept out of the scene: it gets no messages and no Find call finds it.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            building++;
            GameObject go = new GameObject(name, components);
            go.prefab = true;
            building--;
            return go;
        }

        public static void LoadScene(string name) { Load(name, true); }

        /// <summary>One frame of the given length in seconds; input runs first in the Update phase, as the event system would.</summary>
        public static void Frame(float seconds, Action input = null)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            for (int i = 0; i < 10 && RunStarts(); i++) { }
            // FixedUpdate runs exactly once per frame here, using that frame's scaled length, and
            // not at all while timeScale is zero; Unity runs it on a fixed timestep, so it can run
            // zero, one or several times in a frame.
            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            if (input != null) input();
            Broadcast("Update");
            Resume(false);
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            Resume(true);
            foreach (KeyValuePair<Object, float> d in destroys.Where(d => d.Value <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            List<Tuple<string, AsyncOperation>> pending = loads.ToList();
            loads.Clear();
            foreach (Tuple<string, AsyncOperation> load in pending)
            {
                Load(load.Item1, load.Item2 == null);
                if (load.Item2 != null) load.Item2.isDone = true;
            }
            Input.EndFrame();
        }

        internal static void Queue(string scene, AsyncOperation additive) { loads.Add(Tuple.Create(scene, additive)); }

        static void Load(string name, bool single)
        {
            if (single)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go);
                }
            }
            building++;
            try { scenes[name](); }
            finally { building--; }
            AwakenAll();
        }

        static void AwakenAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) Awaken(b);
            }
        }

        /// <summary>Awake, then OnEnable, once the behaviour's object is active in the scene.</summary>
        internal static void Awaken(Behaviour b)
        {
            if (building > 0 || b.awoken || b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (!go.inScene) return;
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                if (go.activeInHierarchy)
                {
                    if (!b.awoken) Awaken(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
                else
                {
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                    StopCoroutines(b);
                }
            }
        }

        static IEnumerable<Behaviour> Live()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.inScene || !go.activeInHierarchy) continue;
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
                {
                    if (!b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy) yield return b;
                }
            }
        }

        static bool RunStarts()
        {
            bool any = false;
            foreach (Behaviour b in Live().Where(b => !b.started).ToList())
            {
                if (b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                any = true;
                Call(b, "Start");
            }
            return any;
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in Live())
            {
                if (b.started) Call(b, message);
            }
        }

        /// <summary>Finds the method on the behaviour's own class or a base class, whatever its access, and returns what it returns.</summary>
        internal static object Call(Component target, string name, object value = null)
        {
            Tuple<Type, string> key = Tuple.Create(target.GetType(), name);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = key.Item1; method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && c.frame == frame) continue;
                if (c.wait is WaitForSeconds && Time.time < c.until) continue;
                if (c.wait is AsyncOperation op && !op.isDone) continue;
                if (c.wait is Coroutine inner && !inner.done) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy && go.inScene;
                foreach (Component c in go.components.ToArray()) Dispose(c, active);
                go.destroyed = true;
                go.transform.Attach(null);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Dispose(c, c.gameObject.activeInHierarchy && c.gameObject.inScene);
                c.gameObject.components.Remove(c);
            }
        }

        static void Dispose(Component c, bool active)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
                StopCoroutines(b);
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Copies the original's hierarchy with its components and their public fields; references that lead
        /// inside the copied hierarchy point at the copies.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                }
            }
            finally { building--; }
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            if (building == 0) AwakenAll();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            go.transform.Attach(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) map[c] = go.Attach(c.GetType());
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // Only public, non-readonly fields are copied, so private fields marked
                // SerializeField keep their defaults in the clone, and public fields of types
                // Unity cannot serialize are copied anyway; Unity's Instantiate copies exactly the
                // serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is Delegate d)
            {
                return Delegate.Combine(d.GetInvocationList()
                    .Select(x => x.Target is Object t && map.ContainsKey(t) ? Delegate.CreateDelegate(d.GetType(), map[t], x.Method) : x).ToArray());
            }
            return value;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    /// <summary>Waits in scaled time: a stopped clock never ends the wait.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Only five keys exist here, while Unity's KeyCode has many more members.
    /// </summary>
    public enum KeyCode { Escape = 27, F = 102, S = 115, V = 118, W = 119 }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The device's tilt, set by the host.</summary>
        public static Vector3 acceleration { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        /// <summary>True in the first frame of a press.</summary>
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>The host holds or lets go of a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed) held.Remove(key);
            else if (held.Add(key)) down.Add(key);
        }

        internal static void EndFrame() { down.Clear(); }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        /// <summary>
        /// Always false here, unlike Unity, where it is true while running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; }

        /// <summary>At the end of the frame every object not kept by DontDestroyOnLoad goes, and the scene is built.</summary>
        public static void LoadLevel(string name) { Engine.Queue(name, null); }

        /// <summary>The scene is built beside what is there at the end of the frame; then the operation is done.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.Queue(name, op);
            return op;
        }

        /// <summary>
        /// This only sets a flag for the host to read; Unity's Quit shuts down the running player.
        /// </summary>
        public static void Quit() { Engine.quit = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// The width and height are fixed values here, while Unity reports the real size of the
        /// screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    /// <summary>Kept for the run.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only int values exist, held in memory; Unity also stores floats and strings and writes
        /// PlayerPrefs to disk so that they outlast the process.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) { ints[key] = value; }
        public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
        public static bool HasKey(string key) { return ints.ContainsKey(key); }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error here instead of the Unity console and player log.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }
}
