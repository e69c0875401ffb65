// Stands in for the Unity engine: its object model (Object, GameObject, Component, MonoBehaviour,
// Transform), only as far as the game's scripts use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed, dying;

        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : _name; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else _name = value; }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // The rotation argument is dropped here, unlike Unity, which gives the clone that
            // rotation. Only the position and parent reach the clone.
            return Engine.Clone(original, parent, position);
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, keep;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.buildingAsset;
            transform = new Transform();
            Attach(transform);
            if (!asset) Engine.roots.Add(this);
        }

        internal void SetActiveSilently(bool value) { active = value; }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (Engine.building) Engine.added.Add(c);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Deactivating calls no component method here, unlike Unity, which sends OnDisable to
            // the object's enabled behaviours.
            if (value) Engine.Wake(this);
        }

        public T GetComponent<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Engine.Wake(this);
            return c;
        }

        /// <summary>
        /// Calls the method of that name on every component, private ones too, passing value where
        /// the method takes one parameter.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                var method = Engine.FindMethod(c.GetType(), methodName, value);
                if (method == null) continue;
                received = true;
                Engine.Invoke(method, c, method.GetParameters().Length == 1 ? new[] { value } : null, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole against object names here. Unity's
            // GameObject.Find reads it as a path through the hierarchy.
            return Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined gives null here, unlike Unity, which throws for a tag
            // missing from its tag list.
            return Engine.All().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        internal virtual void Call(string message) { }
    }

    public class Coroutine { }

    public class MonoBehaviour : Component
    {
        internal readonly List<IEnumerator> routines = new List<IEnumerator>();

        /// <summary>Runs to the first yield now; `yield return null` resumes it next frame, after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (Engine.Step(routine)) routines.Add(routine);
            return new Coroutine();
        }

        public static void print(object message) { Debug.Log(message); }

        internal override void Call(string message)
        {
            var method = Engine.FindMethod(GetType(), message, null);
            if (method != null) Engine.Invoke(method, this, null, false);
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;

        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Transform parent { get { return _parent; } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // World position is the sum of the parents' local offsets. It ignores their rotation
            // and scale, which Unity applies.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A direct child of that name, active or not.</summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (_parent != null) _parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.asset) Engine.roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
