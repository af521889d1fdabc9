using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// Finds the VolatileReference that wraps an object. The table holds the objects weakly, so an
    /// entry does not keep its object alive.
    /// </summary>
    public static class VolatileObject<T>
        where T : class
    {
        static ConditionalWeakTable<T, VolatileReference<T>> references = new ConditionalWeakTable<T, VolatileReference<T>>();

        public static VolatileReference<T> Get(T reference)
        {
            VolatileReference<T> volatileReference;
            return references.TryGetValue(reference, out volatileReference) ? volatileReference : null;
        }

        internal static void Set(T reference, VolatileReference<T> volatileReference)
        {
            references.AddOrUpdate(reference, volatileReference);
        }

        internal static void Remove(T reference, VolatileReference<T> volatileReference)
        {
            if (Get(reference) == volatileReference)
                references.Remove(reference);
        }
    }
}
