// Stands in for the Unity engine: its player loop, scene loading, prefab registry and Instantiate's
// copying. The start program drives it (Frame, Press, MoveMouse, RegisterScene, RegisterPrefab).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>(), added = new List<Component>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector3 mouse;
        internal static bool building, buildingAsset, quitting;
        internal static int activeScene = -1;
        internal static AsyncOperation loading;
        static float clock;

        public static bool HasQuit { get; private set; }
        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        /// <summary>Builds a prefab asset: its objects stay out of the scene and wake only in a clone.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build)
        {
            buildingAsset = true;
            try
            {
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                build(go);
                prefabs[path] = go;
            }
            finally { buildingAsset = false; }
        }

        public static void Press(KeyCode key) { keys.Add(key); }
        public static void MoveMouse(float x, float y) { mouse = new Vector3(x, y, 0); }

        /// <summary>Destroys every object, kept ones too, and forgets the input and a pending load.</summary>
        public static void Reset()
        {
            foreach (var go in roots.ToArray()) Kill(go);
            live.Clear(); doomed.Clear(); keys.Clear();
            loading = null; quitting = false; HasQuit = false; activeScene = -1;
        }

        /// <summary>Builds the scene of that build index in place of the open one; kept objects stay.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (var go in roots.ToArray()) if (!go.keep) Kill(go);
            activeScene = buildIndex;
            building = true;
            try { scenes[buildIndex](); }
            finally { building = false; }
            // Awake in the order the scene added the components: its script execution order.
            foreach (var c in added.ToArray()) if (c.gameObject.activeInHierarchy) Wake(c);
            added.Clear();
        }

        /// <summary>One frame: Start, Update, coroutines, scene activation, then due destroys.</summary>
        public static void Frame(float deltaTime)
        {
            // Only Start, Update, coroutines, a pending load and due destroys run in a frame here.
            // Unity also calls FixedUpdate and LateUpdate each frame, which this stub never does.
            Time.deltaTime = deltaTime;
            foreach (var c in live.ToArray())
                if (!c.started && Runs(c)) { c.started = true; c.Call("Start"); }
            foreach (var c in live.ToArray())
                if (c.started && Runs(c)) c.Call("Update");
            foreach (var m in live.OfType<MonoBehaviour>().ToArray())
            {
                if (!m.gameObject.activeInHierarchy) m.routines.Clear();
                foreach (var r in m.routines.ToArray())
                    if (!m.destroyed && !Step(r)) m.routines.Remove(r);
            }
            if (loading != null) loading.Advance();
            clock += deltaTime;
            foreach (var d in doomed.ToArray())
                if (d.Value <= clock) { doomed.Remove(d); Kill(d.Key); }
            keys.Clear();
            if (quitting && !HasQuit)
            {
                foreach (var c in live.ToArray()) if (!c.destroyed) c.Call("OnApplicationQuit");
                HasQuit = true;
            }
        }

        /// <summary>Active, and not destroyed without a delay: such a behaviour gets no further Start or Update.</summary>
        static bool Runs(Component c)
        {
            return !c.dying && !c.gameObject.dying && c.gameObject.activeInHierarchy;
        }

        internal static IEnumerable<GameObject> All()
        {
            var stack = new Stack<Transform>(roots.Where(g => !g.destroyed).Select(g => g.transform).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
            }
        }

        /// <summary>Awake for each component that goes live on an active object.</summary>
        internal static void Wake(GameObject go)
        {
            if (building || go.asset || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (var t in go.transform.children.ToArray()) Wake(t.gameObject);
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            live.Add(c);
            c.Call("Awake");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            doomed.Add(new KeyValuePair<Object, float>(obj, clock + t));
            if (t <= 0) obj.dying = true;
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            var c = obj as Component;
            if (!ReferenceEquals(c, null)) { live.Remove(c); (c as MonoBehaviour)?.routines.Clear(); return; }
            var go = (GameObject)obj;
            foreach (var comp in go.components) Kill(comp);
            foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
            go.transform.SetParent(null, false);
            roots.Remove(go);
        }

        internal static bool Step(IEnumerator routine)
        {
            try { return routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
        }

        /// <summary>An exception that a script threw in an engine callback, logged as Unity does.</summary>
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine(e);
        }

        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo[] found;
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
                methods[key] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => value != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                ?? found.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        internal static void Invoke(MethodInfo method, object target, object[] args, bool rethrow)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                if (rethrow) throw e.InnerException;
                Report(e);
            }
        }

        // ---- Instantiate: the tree is copied with its components field by field; references into
        // the copied tree point at the copy's own objects, as in Unity.

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            bool asset = buildingAsset;
            buildingAsset = false;
            var copy = CopyTree(src, map);
            buildingAsset = asset;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, true);
            copy.name = src.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.SetActiveSilently(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.rotation = src.transform.rotation;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children.Where(t => !t.destroyed))
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool component)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Scripts keep their serialized fields only, as Unity's copy does.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (component && t.Assembly != typeof(Engine).Assembly && (!serialized || f.IsNotSerialized)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object) return v;
            var d = v as Delegate;
            if (d != null)
            {
                Delegate r = null;
                foreach (var x in d.GetInvocationList())
                {
                    // A call bound to the copied tree, directly or through a closure, is bound again.
                    var target = CloneValue(x.Target, map);
                    // Listeners and other delegates are copied here, and rebound to the clone when
                    // their target was copied. Unity's Instantiate copies only serialized data, so
                    // listeners added at runtime with AddListener do not reach the copy there.
                    r = Delegate.Combine(r, target == x.Target ? x : Delegate.CreateDelegate(x.GetType(), target, x.Method));
                }
                return r;
            }
            var a = v as Array;
            if (a != null)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
                return na;
            }
            var copy = FormatterServices.GetUninitializedObject(v.GetType());
            map[v] = copy;
            CopyFields(v, copy, map, false);
            return copy;
        }
    }
}
