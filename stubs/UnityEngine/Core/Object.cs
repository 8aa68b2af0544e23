// Stand-in for UnityEngine's Object: identity, "destroyed means null", Destroy, Instantiate and FindObjectsOfType (engine stub; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        static int lastId;
        readonly int instanceId = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public Object() { }

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;

        static bool Dead(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return Dead(b);
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        // Destroy happens at the end of the frame; DestroyImmediate now.
        public static void Destroy(Object obj)
        {
            if (!Dead(obj)) Engine.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!Dead(obj)) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            // Marks the root of the hierarchy persistent even when given a child object, whereas
            // Unity applies DontDestroyOnLoad only to root objects and warns for the rest.
            go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            T copy = Engine.Clone(original, out GameObject root);
            if (root != null && original is GameObject g)
            {
                root.transform.position = g.transform.position;
                root.transform.rotation = g.transform.rotation;
            }
            else if (root != null && original is Component c)
            {
                root.transform.position = c.transform.position;
                root.transform.rotation = c.transform.rotation;
            }
            Engine.Activate(root);
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T copy = Engine.Clone(original, out GameObject root);
            if (root != null) root.transform.SetParent(parent, false);
            Engine.Activate(root);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Engine.Clone(original, out GameObject root);
            if (root != null)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            Engine.Activate(root);
            return copy;
        }

        // Components of live, active objects (assets and inactive objects are not found).
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Object o in Engine.FindActive(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindActive(typeof(T))) return (T)o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(Engine.FindActive(type)).ToArray();
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindActive(type)) return o;
            return null;
        }
    }

    // Base of asset types the project defines (RecipeBook, FileStorage, IAPProduct...).
    public partial class ScriptableObject : Object
    {
    }
}
