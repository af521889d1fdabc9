using System;
using System.Reflection;

namespace Manhattan
{
    /// <summary>
    /// Turns a pointer returned by native code into its managed wrapper.
    /// </summary>
    internal static class PInvokeUtilities
    {
        /// <summary>
        /// A zero pointer gives null. A pointer with a registered wrapper of the asked type gives
        /// that wrapper; any other gives a new wrapper made by the type's pointer constructor.
        /// </summary>
        internal static object IntPtrToObject(IntPtr i_self, Type i_type)
        {
            if (i_self == IntPtr.Zero)
            {
                return null;
            }
            INativeReference registered = NativeReferenceRegistry.FindNativeReference(i_self);
            if (registered != null && i_type.IsInstanceOfType(registered))
            {
                return registered;
            }
            return Activator.CreateInstance(i_type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { i_self }, null);
        }
    }
}
