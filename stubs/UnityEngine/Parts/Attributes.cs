// Stand-in for UnityEngine's script attributes (engine stub; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Marks a non-public field as serialized: Instantiate copies it (see the engine's copy rule).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field, AllowMultiple = true)]
    public abstract partial class PropertyAttribute : Attribute
    {
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>The component types a script needs; the engine adds the missing concrete ones.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
            : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }

        /// <summary>
        /// Unity's public class has no such member: it yields the set slots in order and skips null
        /// ones, so an attribute built with one type gives one type.
        /// </summary>
        internal IEnumerable<Type> Types
        {
            get
            {
                if (m_Type0 != null) yield return m_Type0;
                if (m_Type1 != null) yield return m_Type1;
                if (m_Type2 != null) yield return m_Type2;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class CreateAssetMenuAttribute : Attribute { }
}
