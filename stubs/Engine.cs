// Stand-in for Unity: the frame loop, coroutines, Instantiate, Destroy and scene loading that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: runs frames, quits, marks prefabs, starts afresh.</summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static int frame;

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(go => !go.destroyed && !go.transform.root.gameObject.prefab).ToList();

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Takes a GameObject and its children out of the scene: a prefab to instantiate from.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.prefab = true;
            return root;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, physics, Update, coroutines, LateUpdate, then destruction and scene loading.</summary>
        public static void RunFrame()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (var behaviour in Behaviours().Where(b => !b.started).ToList())
            {
                if (!Alive(behaviour) || behaviour.started) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate and the physics step run exactly once per frame here, because deltaTime
            // always equals fixedDeltaTime; Unity runs them zero or more times per frame to keep
            // pace with real elapsed time.
            Call("FixedUpdate");
            Physics2D.Step(Time.fixedDeltaTime);
            Call("Update");
            RunCoroutines();
            Call("LateUpdate");
            EndOfFrame();
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit()
        {
            foreach (var behaviour in Behaviours().ToList()) Call(behaviour, "OnApplicationQuit");
        }

        /// <summary>Destroys everything, kept objects too, and sets time and random back to the start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(go => go.transform.parent is null).ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            SceneManager.pending = null;
            Time.time = 0;
            frame = 0;
            Random.InitState(0);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>());

        static bool Alive(MonoBehaviour b) => !b.destroyed && b.awoken && b.isActiveAndEnabled;

        static void Call(string method)
        {
            foreach (var behaviour in Behaviours().Where(b => b.started).ToList())
                if (Alive(behaviour)) Call(behaviour, method);
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            var type = behaviour.GetType();
            if (!callbacks.TryGetValue((type, method), out var info))
            {
                for (var t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                callbacks[(type, method)] = info;
            }
            if (info == null) return;
            try { info.Invoke(behaviour, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (building || behaviour.awoken || behaviour.gameObject.transform.root.gameObject.prefab) return;
            behaviour.awoken = true;
            // Only Awake is sent on activation here. The stub never sends OnEnable or OnDisable,
            // which Unity sends when a behaviour or its object is enabled or disabled, and also
            // before OnDestroy.
            Call(behaviour, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var behaviour in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Awake(behaviour);
        }

        internal static void BuildScene(Action build)
        {
            int first = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var go in objects.Skip(first).ToList())
                if (go.transform.parent is null && !go.prefab) AwakeTree(go);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || toDestroy.Contains(obj)) return;
            toDestroy.Add(obj);
        }

        static void EndOfFrame()
        {
            DestroyPending();
            if (SceneManager.pending is int index)
            {
                SceneManager.pending = null;
                foreach (var go in objects.Where(go => !go.destroyed && go.transform.parent is null && !go.keptOnLoad).ToList()) DestroyNow(go);
                objects.RemoveAll(go => go.destroyed);
                SceneManager.Build(index);
                DestroyPending();
            }
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
            objects.RemoveAll(go => go.destroyed);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
            }
            go.transform.SetParent(null, false);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Step(coroutine);
            if (!coroutine.done) coroutines.Add(coroutine);
            return coroutine;
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            if (c.routine.Current is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.frame == frame) continue;
                var current = c.routine.Current;
                if (current is WaitForSeconds && Time.time < c.resumeAt) continue;
                if (current is Coroutine inner && !inner.done) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static T Instantiate<T>(T original, Transform parent, bool worldSpace, Vector3? position = null) where T : Object
        {
            var source = (original as Component)?.gameObject ?? original as GameObject;
            var map = new Dictionary<Object, Object>();
            var clone = Clone(source, map, source.name + "(Clone)");
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            clone.transform.SetParent(parent, worldSpace);
            if (position is Vector3 p) clone.transform.position = p;
            AwakeTree(clone);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map, string name)
        {
            var clone = new GameObject(name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.layer = source.layer;
            if (!source.activeSelf) clone.SetActive(false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)clone.transform).sizeDelta = rect.sizeDelta;
            foreach (var component in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map, child.name).transform.SetParent(clone.transform, false);
            return clone;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (var t = type; t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && t.Assembly != engineAssembly) continue;
                    if (t.Assembly == engineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)))
                        yield return f;
                }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in CopiedFields(source.GetType())) f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            // A public field of a core-library type that Unity does not serialize, such as a
            // Dictionary, reaches the clone as the same instance here. Unity instead leaves the
            // clone with the value its own construction gave it.
            if (type.Assembly == engineAssembly || type.Assembly == typeof(object).Assembly || !type.IsSerializable || value is Delegate) return value;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal float resumeAt;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime is a fixed 0.02 here; in Unity it is the measured duration of the last frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Application
    {
        /// <summary>The folder named by the environment variable CHEESE_CAT_DATA, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("CHEESE_CAT_DATA");
                if (string.IsNullOrEmpty(path))
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CheeseCat");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("exception: " + exception);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int? pending;

        /// <summary>The host registers the code that builds the scene of each build index.</summary>
        public static void Register(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>The build index of the scene loaded last.</summary>
        public static int activeSceneIndex { get; private set; } = -1;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Build(int index)
        {
            activeSceneIndex = index;
            Engine.BuildScene(builders[index]);
        }
    }
}
