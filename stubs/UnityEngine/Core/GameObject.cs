// Stand-in for UnityEngine's GameObject: components, activation, layer and tag (engine stub; see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;      // a prefab: outside the scene, gets no messages
        internal bool persistent;   // a root kept across scene loads (DontDestroyOnLoad)
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any value is accepted here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Adds the components named by [RequireComponent] first, then runs Awake/OnEnable when active.
        public Component AddComponent(Type type)
        {
            foreach (Type required in RequiredTypes(type))
            {
                if (typeof(Transform).IsAssignableFrom(required))
                {
                    if (required == typeof(RectTransform)) ToRectTransform();
                }
                else if (!required.IsAbstract && GetComponent(required) == null) AddComponent(required);
            }
            if (type.Namespace == "UnityEngine.UI" || type == typeof(Canvas)) ToRectTransform();
            if (type == typeof(RectTransform)) return ToRectTransform();
            Component c = AddRaw(type);
            Engine.Refresh(this, false);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        static IEnumerable<Type> RequiredTypes(Type type)
        {
            foreach (Attribute a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (FieldInfo f in a.GetType().GetFields())
                    if (f.FieldType == typeof(Type) && f.GetValue(a) is Type t) yield return t;
                foreach (PropertyInfo p in a.GetType().GetProperties())
                    if (p.PropertyType == typeof(Type) && p.GetValue(a) is Type t) yield return t;
            }
        }

        // As Unity does for UI objects: the plain Transform becomes a RectTransform in place.
        internal RectTransform ToRectTransform()
        {
            if (transform is RectTransform rt) return rt;
            Transform old = transform;
            rt = new RectTransform();
            rt.gameObject = this;
            rt.TakeOver(old);
            components[0] = rt;
            return rt;
        }

        // Calls a message (0 or 1 parameter, any visibility) on every enabled MonoBehaviour here.
        internal void SendEngineMessage(string method, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.gameObject == this)
                    Engine.Send(mb, method, arg);
        }
    }
}
