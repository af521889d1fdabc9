using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace Ixtarex.Util
{
    public static class Cache
    {
    }

    /// <summary>
    /// Usefull dictionary to avoid manually instantiate objets
    /// </summary>
    public abstract partial class DictCache<K, V, D> : IEnumerable<V>, IEnumerable where D : IDictionary<K, V>, new()
    {
        private Func<K, V> create;
        /// <summary>
        /// D needs a public parameterless constructor, so any IDictionary type with one, such as
        /// Dictionary, can back the cache.
        /// </summary>
        private D data;

        /// <summary>
        /// create is optional and defaults to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DictCache(Func<K, V> create = null)
        {
            // Without create, a missing value is made with V's parameterless constructor.
            this.create = create ?? (key => Activator.CreateInstance<V>());
            this.data = new D();
        }

        // Returns of value present in the dictionary with key. If key doesn't exists create a new object with delegate 
        public V this[K key]
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                V value;
                if (!data.TryGetValue(key, out value))
                {
                    value = create(key);
                    data[key] = value;
                }
                return value;
            }
        }

        // Remove an element present in cache
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(K key) { data.Remove(key); }

        // Clear dictionary
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() { data.Clear(); }

        public IEnumerator<V> GetEnumerator()
        {
            return data.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Multi-thread cache dictionary implementation
    /// </summary>
    /// <example>
    /// Example:
    /// <code>
    /// static public ConcurrentCache<int, Vector3> cache = new ConcurrentCache<int, Vector3>(()=>Vector3.zero);
    /// 
    /// void Example() 
    /// {
    ///     Vector3 inexistentValue = cache[0];
    ///     Assert.AreEqual(Vector3.zero, inexistentValue);
    /// }
    /// </code>
    /// </example>
    public class ConcurrentCache<K, V>
    {
        // Factory delegate
        private Func<K, Lazy<V>> factory;

        /// <summary>
        /// Entries are Lazy&lt;V&gt;, so an entry can be stored before its value exists; the value
        /// is built only when Value is first read.
        /// </summary>
        private ConcurrentDictionary<K, Lazy<V>> dictionary;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConcurrentCache() : this(key => Activator.CreateInstance<V>()) {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConcurrentCache(Func<K, V> factory)
        {
            this.factory = key => new Lazy<V>(() => factory(key));
            this.dictionary = new ConcurrentDictionary<K, Lazy<V>>();
        }
        
        /// <summary>
        /// equalityComparer decides which keys count as the same entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConcurrentCache(Func<K, V> factory, IEqualityComparer<K> equalityComparer)
        {
            this.factory = key => new Lazy<V>(() => factory(key));
            this.dictionary = new ConcurrentDictionary<K, Lazy<V>>(equalityComparer);
        }

        /*
            Returns the value present in dictionary with key. If key doesn't exist, the factory creates it, once even when several threads ask at the same time
        */
        public V this[K key] { get { return dictionary.GetOrAdd(key, factory).Value; } }

        /*
            Returns enumerable of all available Keys present in dictionary
        */
        public IEnumerable<K> Keys { [MethodImpl(MethodImplOptions.NoInlining)] get { return dictionary.Keys; } }
        
        /*
            Returns enumerable of all available Values present in dictionary. If a value is not in dictionary, it will be automatically created
        */
        public IEnumerable<V> Values { [MethodImpl(MethodImplOptions.NoInlining)] get { return dictionary.Values.Select(x => x.Value); } }
 
        /*
            Removes all elements from dicitionary that have predicate as true
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clean(Func<V, bool> clean)
        {
            foreach (var pair in dictionary)
            {
                if (clean(pair.Value.Value))
                {
                    Lazy<V> removed;
                    dictionary.TryRemove(pair.Key, out removed);
                }
            }
        }
        
        /*
            Removes all elements from dictionary
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() { dictionary.Clear(); }

        /// <summary>
        /// Count is an int, so it is limited to int.MaxValue entries.
        /// </summary>
        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return dictionary.Count; } }
    }
}
