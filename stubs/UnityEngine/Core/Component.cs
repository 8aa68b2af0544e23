// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: life-cycle state, coroutines, Invoke (engine stub; see README).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;
        internal bool awoken, notifiedEnabled, started;

        public GameObject gameObject { get => go; internal set => go = value; }
        /// <summary>
        /// After this component is destroyed its object link stays set, so transform and the
        /// GetComponent calls keep answering here, where Unity throws a MissingReferenceException.
        /// </summary>
        public Transform transform => go.transform;
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        internal virtual bool IsEnabled => true;
    }

    public partial class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go != null) Engine.Refresh(go, false);
            }
        }
        internal override bool IsEnabled => isEnabled;
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy && !go.isAsset;

        // Called by the engine once a frame, after Update and coroutines, on enabled Behaviours of active objects.
        internal virtual void EngineUpdate(float dt) { }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> running = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Engine.FindMethod(GetType(), methodName, value);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = method.GetParameters().Length == 1 ? new[] { value } : null;
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Engine.Stop(routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.methodName == methodName) Engine.Stop(c);
        }

        // Calls the named method after `time` seconds of game (scaled) time.
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
    }
}
