// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// the MonoBehaviour lifecycle, coroutines, time, input and the host hooks that the start and the
// tests use to run frames. Not the engine: no rendering, no editor, no scenes on disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Engine.Clone(go);
            if (original is Component c)
            {
                var clone = Engine.Clone(c.gameObject);
                return (T)(Object)clone.components[c.gameObject.components.IndexOf(c)];
            }
            throw new ArgumentException("Can't instantiate " + original);
        }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// The body is empty, unlike Unity, which keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool wasActive = true;
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        /// <summary>
        /// Unlike Unity, this stub does not skip destroyed components, so a component removed by
        /// Destroy is still returned here after the frame's flush, while GetComponent above skips
        /// it.
        /// </summary>
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is RectTransform rt)
            {
                var old = transform;
                rt.CopyFrom(old);
                c.gameObject = this;
                c.name = name;
                components[0] = rt;
                old.destroyed = true;
                return rt;
            }
            Attach(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                // Only Awake runs here: this stub never calls OnEnable or OnDisable, unlike Unity,
                // which follows Awake with OnEnable on an active object.
                if (activeInHierarchy) Engine.Awake(mb);
            }
            return c;
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole, unlike Unity, where a name with slashes is read as a path
            // through the hierarchy.
            foreach (var go in Engine.objects) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: setting it calls no OnEnable or OnDisable as in Unity, and
        /// Engine.Step just skips the behaviour's messages while it is false.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool realtime, stopped;
        internal int lastFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.StepCoroutine(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines) if (co.owner == (object)this) co.stopped = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = Activator.CreateInstance<T>();
            so.name = typeof(T).Name;
            Engine.assets.Add(so);
            return so;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Host hooks (stand-in only): the start and the tests run frames, press keys and reset the
    /// scene through these.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Object> assets = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static int Frame { get; private set; }

        /// <summary>Every live game object, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>Runs one frame: Start, Update, coroutines, tweens, LateUpdate, then destroys.</summary>
        public static void Step(float seconds)
        {
            Frame++;
            Camera.current = null;
            Time.Advance(seconds);
            Input.BeginFrame();
            foreach (var mb in Live())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (var mb in Live()) if (mb.started && Runs(mb)) Call(mb, "Update");
            foreach (var co in coroutines.ToArray())
            {
                if (co.lastFrame == Frame || co.stopped) continue;
                float now = co.realtime ? Time.unscaledTime : Time.time;
                if (now + 1e-5f >= co.resumeAt) StepCoroutine(co);
            }
            coroutines.RemoveAll(c => c.stopped);
            DG.Tweening.DOTween.ManualUpdate(Time.deltaTime);
            foreach (var mb in Live()) if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
            FlushDestroyed();
            Camera.current = Camera.main;
            Input.EndFrame();
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>Destroys every object, asset and registered resource, and resets time.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent is null) destroyQueue.Add(go);
            FlushDestroyed();
            foreach (var a in assets) a.destroyed = true;
            assets.Clear();
            coroutines.Clear();
            DG.Tweening.DOTween.KillAll();
            Resources.Clear();
            Time.Reset();
            Input.EndFrame();
            Application.isQuitting = false;
            Camera.current = null;
        }

        static MonoBehaviour[] Live() { return behaviours.ToArray(); }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var type = mb.GetType();
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(mb, null);
            }
            catch (TargetInvocationException ex)
            {
                // The exception escapes Engine.Step and halts the frame, unlike Unity, which logs
                // an exception from a message and goes on with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void StepCoroutine(Coroutine co)
        {
            co.lastFrame = Frame;
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
            {
                co.stopped = true;
                return;
            }
            if (!co.routine.MoveNext())
            {
                co.stopped = true;
                return;
            }
            var y = co.routine.Current;
            co.realtime = y is WaitForSecondsRealtime;
            // Only the two wait types set a time; anything else, including a yielded Coroutine or
            // nested IEnumerator, gives 0 and so resumes on the next frame, unlike Unity, which
            // waits for the nested routine to end.
            co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds
                : y is WaitForSecondsRealtime r ? Time.unscaledTime + r.seconds : 0f;
        }

        internal static void Walk(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (var child in go.transform.children.ToArray()) Walk(child.gameObject, action);
        }

        /// <summary>Wakes what became active and stops the coroutines of what became inactive.</summary>
        internal static void Refresh(GameObject root)
        {
            Walk(root, go =>
            {
                bool now = go.activeInHierarchy;
                if (now == go.wasActive) return;
                go.wasActive = now;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) Awake(mb);
                    else mb.StopAllCoroutines();
                }
            });
        }

        internal static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in batch)
                {
                    if (obj.destroyed) continue;
                    if (obj is GameObject go)
                    {
                        go.transform.SetParentQuiet(null);
                        Walk(go, g =>
                        {
                            foreach (var c in g.components)
                            {
                                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                            }
                        });
                        Walk(go, g =>
                        {
                            g.destroyed = true;
                            foreach (var c in g.components) c.destroyed = true;
                            objects.Remove(g);
                        });
                    }
                    else
                    {
                        // A lone component is only marked destroyed: no OnDestroy runs for a
                        // MonoBehaviour removed this way, unlike Unity, and it stays in its game
                        // object's component list.
                        obj.destroyed = true;
                    }
                }
                behaviours.RemoveAll(b => b.destroyed);
            }
        }

        /// <summary>Copies a hierarchy and its components; references into it point into the copy.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneObject(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            Walk(clone, g => g.wasActive = false);
            Refresh(clone);
            return clone;
        }

        static GameObject CloneObject(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { layer = original.layer };
            go.active = original.activeSelf;
            map[original] = go;
            if (original.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.CopyFrom(original.transform);
            map[original.transform] = go.transform;
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var child in original.transform.children)
            {
                var childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.SetParentQuiet(go.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones without SerializeField too,
                    // unlike Unity, whose Instantiate copies only the fields it serializes.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Events.UnityEvent ev) return ev.CloneFor(map);
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Other values are shared with the original: a List or a plain class instance is the
            // same object in both copies, unlike Unity, which copies serialized lists and classes.
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None, Escape
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void Press(KeyCode key) { pending.Add(key); }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame() { down.Clear(); }
    }

    public static class Application
    {
        public static string identifier = "com.example.game";
        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool isQuitting;

        /// <summary>
        /// Unlike Unity, nothing ends here; the call only sets the flag and prints a line.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            Console.WriteLine("[app] quit");
        }

        /// <summary>
        /// Prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[app] open " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain writable fields with fixed values, unlike Unity, where these are read-only
        /// properties that report the display.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Host hook: makes an asset loadable under a path.</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        internal static void Clear() { registered.Clear(); }

        public static T Load<T>(string path) where T : Object
        {
            return registered.TryGetValue(path, out var asset) ? asset as T : null;
        }
    }

    /// <summary>Saved integers, kept in a text file (one key=value a line) so they last between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-playerprefs.txt");

        /// <summary>Host hook: where the values are kept; setting it reads that file.</summary>
        public static string FilePath
        {
            get { return path; }
            set { path = value; values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (System.IO.File.Exists(path))
                {
                    foreach (var line in System.IO.File.ReadAllLines(path))
                    {
                        var i = line.IndexOf('=');
                        if (i > 0 && int.TryParse(line.Substring(i + 1), out var v)) values[line.Substring(0, i)] = v;
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        /// <summary>
        /// Each SetInt rewrites the whole file at once, unlike Unity, which writes PlayerPrefs to
        /// disk on Save or on quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "=" + pair.Value);
            System.IO.File.WriteAllLines(path, lines);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The arguments are dropped, unlike Unity, which keeps them in min and max fields (and
        /// Tooltip its text in a tooltip field).
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only imported by the game; stands for the engine's scene handle.</summary>
    public struct Scene
    {
        public string name;
    }
}

namespace AOT
{
    /// <summary>Only imported by the game; stands for the engine's ahead-of-time callback marker.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
