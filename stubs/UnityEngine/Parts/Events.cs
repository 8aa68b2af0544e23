// Stand-in for UnityEngine.Events (UnityEvent and UnityAction; engine stub; see README).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>An editor-wired call: a method on a target object, with an optional argument.</summary>
    [Serializable]
    public partial class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string methodName;
        [SerializeField] internal object argument;
    }

    /// <summary>
    /// Persistent calls (serialized, so Instantiate copies and remaps them; builders add them with
    /// AddPersistentListener) run first, by reflection on the target (any visibility, 0 or 1
    /// parameter); then runtime listeners (AddListener; not serialized).
    /// </summary>
    [Serializable]
    public partial class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new();
        [NonSerialized] List<UnityAction> m_Listeners;

        public UnityEvent() { }

        /// <summary>Builders: wire target.method (argument passed when the method takes one).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            (m_PersistentCalls ??= new List<PersistentCall>()).Add(
                new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void AddListener(UnityAction call) => (m_Listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveListener(UnityAction call) => m_Listeners?.Remove(call);
        public void RemoveAllListeners() => m_Listeners?.Clear();

        public void Invoke()
        {
            if (m_PersistentCalls != null)
                foreach (var call in m_PersistentCalls.ToArray())
                    InvokePersistent(call);
            if (m_Listeners != null)
                foreach (var listener in m_Listeners.ToArray())
                    listener();
        }

        static void InvokePersistent(PersistentCall call)
        {
            if (call.target == null || string.IsNullOrEmpty(call.methodName)) return;
            MethodInfo method = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = call.target.GetType(); t != null && method == null; t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != call.methodName) continue;
                    var ps = m.GetParameters();
                    bool fits = call.argument == null
                        ? ps.Length == 0
                        : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(call.argument);
                    if (fits) { method = m; break; }
                }
            if (method == null)
            {
                Debug.LogError($"UnityEvent: no method {call.methodName} on {call.target.GetType().Name} '{call.target.name}'");
                return;
            }
            try
            {
                method.Invoke(call.target, call.argument == null ? null : new[] { call.argument });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
