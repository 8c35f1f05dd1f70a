// Stand-in for the Unity engine: the player loop that Unity runs, for a host program to drive.
// It holds the loaded scene, builds scenes from registered builders, runs frames (Start, FixedUpdate,
// Update, coroutines, then the end-of-frame destroys and scene loads) and reports script errors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every Step advances exactly this much unscaled time, whereas Unity's frame time follows
        /// the real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<KeyValuePair<float, Action>> _timers = new List<KeyValuePair<float, Action>>();
        private static bool _building;
        private static int _pendingScene = -1;
        private static AsyncOperation _pendingAsync;

        /// <summary>Exceptions thrown by scripts; as in Unity they are logged and the game goes on.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static int LoadedScene { get; private set; } = -1;
        internal static int FrameCount { get; private set; }

        public static void RegisterScene(int index, Action build) { _scenes[index] = build; }

        /// <summary>Destroys the loaded scene, builds scene n with every object awake at the end.</summary>
        public static void LoadScene(int index)
        {
            foreach (var go in Objects) { go.destroyed = true; StopCoroutines(go); }
            Objects.Clear();
            _timers.Clear();
            _toDestroy.Clear();
            _pendingAsync = null;
            _building = true;
            try { _scenes[index](); }
            finally { _building = false; }
            LoadedScene = index;
            foreach (var go in Objects.ToArray())
                if (go.transform.parent == null && go.activeSelf) Enable(go);
        }

        /// <summary>One frame of FrameTime seconds of real time, scaled by Time.timeScale.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            var behaviours = new List<MonoBehaviour>();
            foreach (var go in Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb && mb.awoken && mb.enabled) behaviours.Add(mb);
            }
            foreach (var mb in behaviours)
                if (!mb.started && Live(mb)) { mb.started = true; Call(mb, mb.start, "Start"); }
            foreach (var mb in behaviours)
                if (mb.fixedUpdate != null && Live(mb)) Call(mb, mb.fixedUpdate, "FixedUpdate");
            foreach (var mb in behaviours)
                if (mb.update != null && Live(mb)) Call(mb, mb.update, "Update");
            foreach (var mb in behaviours)
                if (Live(mb)) foreach (var c in mb.coroutines.ToArray()) if (c.frame != FrameCount) c.Advance();
            foreach (var timer in _timers.ToArray())
                if (timer.Key <= Time.time) { _timers.Remove(timer); Run(timer.Value); }
            EndOfFrame();
            Input.NextFrame();
        }

        /// <summary>The program is sent to the background: OnApplicationPause(true) on every script.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (var go in Objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.IsDestroyed)
                    {
                        var m = FindMethod(mb.GetType(), "OnApplicationPause", typeof(bool));
                        if (m != null) Call(mb, () => m.Invoke(mb, new object[] { paused }), "OnApplicationPause");
                    }
        }

        static bool Live(MonoBehaviour mb) { return !mb.IsDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (m != null) return m;
            }
            return null;
        }

        static void Call(MonoBehaviour mb, Action action, string message)
        {
            if (action == null) return;
            try { action(); }
            catch (Exception e) { ReportError(mb, message, e); }
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { ReportError(action.Target as Object, action.Method.Name, e); }
        }

        internal static void ReportError(Object where, string message, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            var frame = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            var text = "error: " + (where == null ? "" : where.GetType().Name + ".") + message + ": " + e.GetType().Name + ": " + e.Message + " " + frame;
            Errors.Add(text);
            Console.Error.WriteLine(text);
        }

        /// <summary>Awake on every script not yet awake in an object that has become active, then
        /// the stand-in components' enable hooks (an animator's default clip).</summary>
        internal static void Enable(GameObject go)
        {
            if (_building) return;
            Wake(go);
            EnableHooks(go);
        }

        internal static void Wake(GameObject go)
        {
            if (_building || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.IsDestroyed)
                {
                    mb.awoken = true;
                    mb.BindMessages();
                    Call(mb, mb.Bind("Awake"), "Awake");
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Wake(child.gameObject);
        }

        static void EnableHooks(GameObject go)
        {
            foreach (var c in go.components.ToArray()) c.OnEnabled();
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) EnableHooks(child.gameObject);
        }

        internal static void StopCoroutines(GameObject go)
        {
            foreach (var c in go.components)
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            foreach (var child in go.transform.children) StopCoroutines(child.gameObject);
        }

        internal static void After(float seconds, Action action)
        {
            if (seconds <= 0f) Run(action);
            else _timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
        }

        internal static void DestroyAtEndOfFrame(Object obj) { _toDestroy.Add(obj); }

        internal static void RequestScene(int index, AsyncOperation operation)
        {
            _pendingScene = index;
            _pendingAsync = operation;
        }

        static void EndOfFrame()
        {
            foreach (var obj in _toDestroy.ToArray())
            {
                if (obj is GameObject go) DestroyTree(go);
                else if (obj is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    c.gameObject.components.Remove(c);
                }
            }
            _toDestroy.Clear();
            if (_pendingAsync != null && !_pendingAsync.allowSceneActivation)
            {
                _pendingAsync.progress = 0.9f;
                return;
            }
            if (_pendingScene >= 0)
            {
                int scene = _pendingScene;
                var operation = _pendingAsync;
                _pendingScene = -1;
                LoadScene(scene);
                if (operation != null) { operation.progress = 1f; operation.isDone = true; }
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (var t in Descendants(go.transform))
            {
                t.gameObject.destroyed = true;
                StopCoroutines(t.gameObject);
                Objects.Remove(t.gameObject);
            }
        }

        static IEnumerable<Transform> Descendants(Transform t)
        {
            yield return t;
            foreach (var child in t.children.ToArray())
                foreach (var d in Descendants(child)) yield return d;
        }

        /// <summary>Clones the object's GameObject tree: each component made anew, its public
        /// fields copied, references into the cloned tree pointed at the clone's own objects.</summary>
        internal static Object Clone(Object original)
        {
            var sourceRoot = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var clone = CloneTree(sourceRoot, map);
            clone.name = sourceRoot.name + "(Clone)";
            clone.transform.position = sourceRoot.transform.position;
            clone.transform.rotation = sourceRoot.transform.rotation;
            Func<object, object> remap = null;
            remap = value => Remap(value, map, remap);
            foreach (var pair in map.ToArray())
            {
                if (!(pair.Key is Component from) || pair.Key is Transform) continue;
                var to = (Component)pair.Value;
                // Only public fields that are not readonly are copied, unlike Unity, which also
                // copies private fields marked SerializeField. Delegate fields are copied as well,
                // with each handler whose target is in the cloned tree moved onto its clone,
                // whereas Unity does not serialize plain delegates and leaves them unset on the
                // clone.
                for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(to, remap(f.GetValue(from)));
                to.CopyFrom(from, remap);
            }
            if (clone.activeSelf) Enable(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map, Func<object, object> remap)
        {
            if (value == null) return null;
            if (value is Object && map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Delegate d)
            {
                var parts = d.GetInvocationList().Select(p => p.Target != null && map.TryGetValue(p.Target, out var target)
                    ? Delegate.CreateDelegate(p.GetType(), target, p.Method) : p).ToArray();
                return Delegate.Combine(parts);
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i)), i);
                return copy;
            }
            var type = value.GetType();
            if (value is System.Collections.IList list && type.IsGenericType)
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(remap(item));
                return copy;
            }
            if (type.IsClass && type.IsSerializable && !(value is Object) && !(value is string))
            {
                var copy = type.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    f.SetValue(copy, remap(f.GetValue(value)));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        private static float _timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

        internal static void Advance(float realSeconds)
        {
            deltaTime = realSeconds * _timeScale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform { OSXEditor, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Writable here and fixed under the local application data folder, unlike Unity, where it
        /// is read-only and its folder depends on the platform and the project's settings.
        /// </summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
        /// <summary>
        /// Stored only, since Step never reads it and frames stay FrameTime long, while Unity uses
        /// it to pace the frame rate.
        /// </summary>
        public static int targetFrameRate;
        /// <summary>
        /// Always LinuxPlayer, unlike Unity, which reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;

        public static void LoadLevel(int index) { Engine.RequestScene(index, null); }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            var operation = new AsyncOperation();
            Engine.RequestScene(index, operation);
            return operation;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Writable fields fixed at 800 by 600, unlike Unity's read-only properties that give the
        /// real window size.
        /// </summary>
        public static int width = 800;
        public static int height = 600;
    }

    public static class Debug
    {
        /// <summary>The player's log is not kept.</summary>
        public static void Log(object message) { }
    }
}
