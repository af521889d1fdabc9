/*
 * Tracks pooled instances in a concurrent dictionary that maps each instance to its bookkeeping
 * record, with a queue holding the records that are currently free. Reset returns every in-use
 * object to the free queue and calls IPoolable.Free on those that implement it. Clean destroys one
 * batch of free objects when the total exceeds the soft maximum, and Dispose destroys every
 * tracked object. Each destruction removes the record, runs the destroy callback and updates the
 * usage counters, which UsageInfo hands out as a copy.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace Ixtarex.Engine
{
    public class ObjectPool<T, U> : IDisposable where T : class
    {
        private bool autoDispose = false;
        private Func<U, T> createInstance;
        private Action<T> destroyInstance;
        private int minCount = 0;
        private int maxCount = int.MaxValue;
        private int softMaxCount = int.MaxValue;
        /// <summary>
        /// The number of free objects a single Clean call may destroy.
        /// </summary>
        private int destroyCount = 1;

        /// <summary>
        /// Copies of the configured bounds, refreshed by UpdateBounds whenever a size setter
        /// accepts a value.
        /// </summary>
        private int effectiveMin = 0;
        private int effectiveMax = int.MaxValue;
        private int effectiveSoft = int.MaxValue;

        private ObjectPoolUsageInfo usageInfo;
        private Queue<PooledObjectInfo> free = new Queue<PooledObjectInfo>();
        private ConcurrentDictionary<T, PooledObjectInfo> objects = new ConcurrentDictionary<T, PooledObjectInfo>();


        public ObjectPool(int minCount, Func<U, T> createInstance, Action<T> destroyInstance = null)
        {
            this.minCount = minCount;
            this.createInstance = createInstance;
            this.destroyInstance = destroyInstance;

            UpdateBounds();
        }



        public ObjectPool(Func<U, T> createInstance, Action<T> destroyInstance = null)
            : this(0, createInstance, destroyInstance)
        {
        }



        public ObjectPool()
            : this(0, null, null)
        {
        }



        public void Reset()
        {
            // Values on a ConcurrentDictionary is a snapshot, so later changes to the dictionary
            // do not disturb the loop.
            foreach (var obj in objects.Values)
            {
                // Records already free are skipped, so a second Reset queues nothing twice.
                if (obj.Free == false)
                {
                    FreeObject(obj);
                }
            }
        }



        private void FreeObject(PooledObjectInfo info)
        {
            info.Free = true;

            if (info.Poolable != null)
            {
                info.Poolable.Free();
            }

            free.Enqueue(info);
        }



        private void DestroyObject(PooledObjectInfo info)
        {
            // A record that is already removed returns quietly, so destroying the same object
            // twice runs the destroy callback once.
            if (!objects.TryRemove(info.Instance, out var removed))
                return;
            
            // The record found must be the very one passed in; any other record for the same
            // instance throws.
            if (removed != info)
            {
                throw new InvalidOperationException("The state of this object pool object is corrupt");
            }

            destroyInstance?.Invoke(info.Instance);
            
            usageInfo.AccumulatedTotalFreeCount += 1;
            usageInfo.AccumulatedTotalCount -= 1;
        }



        private void UpdateBounds()
        {
            effectiveMin = minCount;
            effectiveMax = maxCount;
            effectiveSoft = softMaxCount;
        }



        public void Clean()
        {
            if (TotalCount > effectiveSoft)
            {
                // The batch is copied to an array first because dequeuing while enumerating the
                // queue would throw, and Dequeue then removes those same records from the front in
                // order. Example: soft max 10, 12 objects, destroyCount 1: each call destroys one
                // free object, so two calls reach 10. With no free objects nothing is destroyed.
                var toDestroy = free.Take(destroyCount).ToArray();

                foreach (var obj in toDestroy)
                {
                    free.Dequeue();
                    DestroyObject(obj);
                    usageInfo.OverSoftDestroyCount += 1;
                }
            }
        }



        private void DestroyAll()
        {
            foreach (var obj in objects.Values)
            {
                DestroyObject(obj);
            }
        }


        #region Properties
        public int MinSize
        {
            set
            {
                // A negative size is ignored and the old bound stays.
                if (value >= 0)
                {
                    minCount = value;
                    UpdateBounds();
                }
            }
        }



        public int SoftMaxSize
        {
            set
            {
                if (value >= 0)
                {
                    softMaxCount = value;
                    UpdateBounds();
                }
            }
        }



        public int MaxSize
        {
            set
            {
                if (value >= 0)
                {
                    maxCount = value;
                    UpdateBounds();
                }
            }
        }



        public bool AutoDispose
        {
            set
            {
                autoDispose = value;
            }
        }



        public int TotalCount
        {
            get
            {
                return objects.Count;
            }
        }



        public int FreeCount
        {
            get
            {
                return free.Count;
            }
        }



        public int UsedCount
        {
            get
            {
                return objects.Count - free.Count;
            }
        }



        public Func<U, T> CreateInstance
        {
            set
            {
                createInstance = value;
            }
        }



        public Action<T> DestroyInstance
        {
            set
            {
                destroyInstance = value;
            }
        }



        protected void OnDestroyInstance(T instance)
        {
            destroyInstance?.Invoke(instance);
        }
        #endregion //Properties



        #region ObjectPoolUsageInfo
        public ObjectPoolUsageInfo UsageInfo
        {
            get
            {
                // usageInfo is a struct, so this adds to a copy: with a stored PeekInstanceCount
                // of 3 and 5 objects in use it returns 8, while the stored value stays 3.
                var info = usageInfo;

                info.PeekInstanceCount += UsedCount;
                return info;
            }
        }



        public void ResetUsage()
        {
            // A new default struct sets every counter back to zero.
            usageInfo = new ObjectPoolUsageInfo();
        }
        #endregion //ObjectPoolUsageInfo



        #region IDisposable implementation
        public void Dispose()
        {
            DestroyAll();
        }
        #endregion



        #region PooledObjectInfo class
        private class PooledObjectInfo
        {
            public readonly T Instance;
            public readonly IPoolable Poolable;
            public bool Free = false;
            public bool NeedReset = false;



            public PooledObjectInfo(T instance)
            {
                Instance = instance;
                // Null when T does not implement IPoolable; FreeObject then skips the Free
                // callback.
                Poolable = instance as IPoolable;
            }
        }
        #endregion //PooledObjectInfo class



        #region Enumeration
        public IEnumerable<T> AllObjects
        {
            // Lists free and in-use instances alike.
            get { return objects.Keys; }
        }
        #endregion //Enumeration
    }



    public struct ObjectPoolUsageInfo
    {
        public int TotalCreateCount;
        public int OverMinCreateCount;
        public int OverMaxFailCount;
        public int OverSoftDestroyCount;

        public int PeekInstanceCount;
        public int TotalTakeCount;

        public long AccumulatedTotalFreeCount;
        public long AccumulatedTotalCount;

        public float RecyclingEfficiency
        {
            get
            {
                // Zero when nothing has been taken, so there is no division by zero.
                return TotalTakeCount <= 0 ? 0f : (float)AccumulatedTotalFreeCount / TotalTakeCount;
            }
        }



        public float MemoryEfficiency
        {
            get
            {
                // Zero when AccumulatedTotalCount is zero or negative instead of dividing by it.
                return AccumulatedTotalCount <= 0 ? 0f : (float)PeekInstanceCount / AccumulatedTotalCount;
            }
        }
    }
}
