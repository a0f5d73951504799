// Stands in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static long lastId;
        internal readonly long id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public override bool Equals(object o)
        {
            if (o != null && !(o is Object))
            {
                return false;
            }
            return this == (Object)o;
        }

        public override int GetHashCode() { return id.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Marks the root of the target's hierarchy, so passing a child keeps its whole
                // tree; Unity keeps only root objects and, for a child, just logs a warning.
                go.transform.root.gameObject.kept = true;
            }
        }

        // The first component of that type on an active scene object.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects)
            {
                Component c = go.activeInHierarchy ? go.GetComponent(type) : null;
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool template;
        internal bool kept;
        Transform trans;

        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            trans.gameObject = this;
            components.Add(trans);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                return !destroyed && !template && selfActive
                    && (trans.parent == null || trans.parent.gameObject.activeInHierarchy);
            }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public void SetActive(bool value)
        {
            if (selfActive == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy)
            {
                Engine.Activation(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            if (activeInHierarchy)
            {
                Engine.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component { return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray(); }

        public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }

        // Self, then the children depth first; active objects only.
        Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            Component c = GetComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in trans.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        // Active objects only.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list) where T : Component
        {
            if (!activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in trans.children)
            {
                child.gameObject.Collect(list);
            }
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true); }

        // Active objects only; a name, or a path "a/b" ("/a/b" from a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!name.StartsWith("/") || t == null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined anywhere gives an empty array here, and null from
        /// FindGameObjectWithTag, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
            internal set { gameObjectRef = value; }
        }

        public Transform transform { get { return gameObjectRef.transform; } }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public Collider collider { get { return gameObjectRef.collider; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component { return gameObjectRef.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObjectRef.GetComponentInChildren<T>(); }

        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour m && m.awoken)
                {
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = value == null ? Engine.Call(this, methodName) : Engine.Call(this, methodName, value);
            return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
        }

        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.ForEach(c =>
            {
                if (c.owner == this && c.method == methodName)
                {
                    c.done = true;
                }
            });
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one exposes no isDone or progress, so completion shows
    /// only in the internal done flag.
    /// </summary>
    public class AsyncOperation
    {
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type can be given here, while Unity's RequireComponent also has
        /// constructors that take two or three types.
        /// </summary>
        internal Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
