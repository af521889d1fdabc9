using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Utils
{
    /// <summary>
    /// Represent an object pool that can hold objects of any type. If the object doesn't have a public constructor it won't work.
    /// <para>ObjectsPool is not thread safe.</para>
    /// </summary>
    /// <typeparam name="T">The object type.</typeparam>
    public class ObjectsPool<T>
    {
        internal HashSet<T> objects = new HashSet<T>();

        /// <summary>
        /// Free the specified object into the pool.
        /// </summary>
        /// <param name="obj">The object to be added to the pool.</param>
        public void FreeObject(T obj)
        {
            // Backed by a HashSet, so freeing the same object twice keeps a single entry, and
            // order is not preserved.
            objects.Add(obj);
        }
    }
}
