// Stand-in for the patched MessagePack 1.x member CompositeResolver.isFrozen(), which the served 1.7.3.4 package lacks.
using System;
using System.Reflection;

namespace MessagePack.Resolvers
{
    /// <summary>
    /// The package records in CompositeResolver's private static bool <c>isFreezed</c> that the
    /// resolver has handed out a formatter (after which Register throws); this reads it.
    /// </summary>
    public static class CompositeResolverExtensions
    {
        private static readonly FieldInfo frozen =
            typeof(CompositeResolver).GetField("isFreezed", BindingFlags.NonPublic | BindingFlags.Static);

        extension(CompositeResolver)
        {
            public static bool isFrozen()
            {
                if (frozen == null) throw new MissingFieldException("MessagePack.Resolvers.CompositeResolver", "isFreezed");
                return (bool)frozen.GetValue(null);
            }
        }
    }
}
