using System;
using System.Collections.Generic;

namespace Manhattan
{
    /// <summary>
    /// Maps a native pointer to the live wrapper registered for it, so that a pointer handed back
    /// by native code finds its wrapper again. Entries are weak: the registry keeps no wrapper
    /// alive.
    /// </summary>
    internal static class NativeReferenceRegistry
    {
        private static readonly Dictionary<IntPtr, WeakReference<INativeReference>> sReferences = new Dictionary<IntPtr, WeakReference<INativeReference>>();

        internal static void RegisterNativeReference(INativeReference i_reference)
        {
            lock (sReferences)
            {
                sReferences[i_reference.Self] = new WeakReference<INativeReference>(i_reference);
            }
        }

        /// <summary>
        /// Removes the entry only while it still names this wrapper, so a newer wrapper of a reused
        /// pointer stays registered.
        /// </summary>
        internal static void UnregisterNativeReference(INativeReference i_reference)
        {
            lock (sReferences)
            {
                if (sReferences.TryGetValue(i_reference.Self, out WeakReference<INativeReference> entry) && entry.TryGetTarget(out INativeReference target) && target == i_reference)
                {
                    sReferences.Remove(i_reference.Self);
                }
            }
        }

        internal static INativeReference FindNativeReference(IntPtr i_self)
        {
            lock (sReferences)
            {
                if (sReferences.TryGetValue(i_self, out WeakReference<INativeReference> entry) && entry.TryGetTarget(out INativeReference target))
                {
                    return target;
                }
                return null;
            }
        }
    }
}
