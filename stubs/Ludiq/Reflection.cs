// Stand-in for Ludiq Reflection (namespaces Ludiq and Ludiq.Reflection): UnityMember, FilterAttribute and AnimatorParameter.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Ludiq
{
    // The scripts import this namespace without using anything from it.
    internal static class LudiqNamespace { }
}

namespace Ludiq.Reflection
{
    /// <summary>Inspector filter on a UnityMember field; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed partial class FilterAttribute : Attribute
    {
        public bool Methods { get; set; }
    }

    /// <summary>
    /// A method picked in the inspector: <c>target</c> (a GameObject or a component), optionally
    /// <c>component</c> (the type name of the component on the target GameObject that holds it) and
    /// <c>name</c>. Builders set the fields with Host's Set or the public constructor. Serialized, so
    /// Instantiate remaps the target.
    /// </summary>
    [Serializable]
    public partial class UnityMember
    {
        [SerializeField] private Object target;
        [SerializeField] private string component;
        [SerializeField] private string name;

        public UnityMember() { }

        /// <summary>For scene builders: a method <paramref name="name"/> on <paramref name="target"/> or one of its components.</summary>
        public UnityMember(Object target, string name, string component = null)
        {
            this.target = target;
            this.name = name;
            this.component = component;
        }

        /// <summary>Calls the method with these arguments as they are (by reflection); the result is returned.</summary>
        public object Invoke(params object[] args)
        {
            args = args ?? new object[0];
            if (target == null) throw new InvalidOperationException("UnityMember '" + name + "': target is missing.");
            foreach (object holder in Holders())
            {
                MethodInfo method = Find(holder.GetType(), args);
                if (method != null) return method.Invoke(holder, args);
            }
            throw new MissingMethodException("UnityMember: no method '" + name + "' taking " + args.Length +
                                             " argument(s) on '" + target.name + "'" +
                                             (string.IsNullOrEmpty(component) ? "" : " (" + component + ")") + ".");
        }

        private System.Collections.Generic.IEnumerable<object> Holders()
        {
            GameObject go = target as GameObject;
            if (go == null)
            {
                yield return target;
                yield break;
            }
            if (string.IsNullOrEmpty(component)) yield return go;
            foreach (Component c in go.transform.GetComponents<Component>())
            {
                if (string.IsNullOrEmpty(component) || c.GetType().Name == component || c.GetType().FullName == component)
                    yield return c;
            }
        }

        /// <summary>A method of that name and argument count, one whose parameter types accept the arguments first.</summary>
        private MethodInfo Find(Type type, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo[] candidates = type.GetMethods(flags)
                .Where(m => m.Name == name && m.GetParameters().Length == args.Length).ToArray();
            return candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => Accepts(p.ParameterType, args[i])).All(ok => ok))
                   ?? candidates.FirstOrDefault();
        }

        private static bool Accepts(Type type, object arg) =>
            arg == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(arg);
    }

    /// <summary>
    /// An animator trigger picked in the inspector: <c>target</c> (an Animator, or a GameObject
    /// holding one) and the parameter <c>name</c>. Serialized, so Instantiate remaps the target.
    /// </summary>
    [Serializable]
    public partial class AnimatorParameter
    {
        [SerializeField] private Object target;
        [SerializeField] private string name;

        public AnimatorParameter() { }

        /// <summary>For scene builders.</summary>
        public AnimatorParameter(Object target, string name)
        {
            this.target = target;
            this.name = name;
        }

        public void SetTrigger()
        {
            Animator animator = target as Animator;
            if (animator == null && target is GameObject go) animator = go.GetComponent<Animator>();
            if (animator == null) throw new InvalidOperationException("AnimatorParameter '" + name + "': no animator.");
            animator.SetTrigger(name);
        }
    }
}
