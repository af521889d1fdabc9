/*
 * Wraps a list of entries as a data source for list views, passing each IList<T> call through to
 * it and raising DataAdded or DataRemoved when Add, Insert, RemoveAt or Remove change it. A
 * passed-in IList<T> is kept by reference, not copied, so a caller that edits that list directly
 * changes what this source reports without raising either event.
 */
using System.Collections.Generic;
using System;

namespace Ixtarex.Engine.UI.Data.List
{
    public partial class DataListSource<T> : IDataListSource<T>, IDataListSource, IList<T>
    {
        internal IList<T> entries;

        public event EventHandler<ListDataEventArgs> DataAdded;
        public event EventHandler<ListDataEventArgs> DataRemoved;

        public DataListSource(IEnumerable<T> entries)
        {
            this.entries = new List<T>();
            if (entries != null)
            {
                // Any other enumerable is copied into a new List<T>; a null argument leaves the
                // empty list made above.
                this.entries = entries as IList<T> ?? new List<T>(entries);
            }
        }

        public virtual void Add(T item)
        {
            this.entries.Add(item);
            // No index is passed, so listeners get the default index -1 for an item put on the
            // end.
            OnDataAdded(item);
        }

        public virtual void Insert(int index, T item)
        {
            this.entries.Insert(index, item);
            OnDataAdded(item, index);
        }

        public virtual void RemoveAt(int index)
        {
            // The entry is read before it is removed so the event can carry the removed item with
            // its former index.
            object removed = this.entries[index];
            this.entries.RemoveAt(index);
            this.OnDataRemoved(removed, index);
        }

        /// <summary>
        /// Clear raises no event, and neither does the indexer's setter, so listeners hear only of
        /// adds and single removals.
        /// </summary>
        public virtual void Clear()
        {
            this.entries.Clear();
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            this.entries.CopyTo(array, arrayIndex);
        }

        public virtual int Count => this.entries.Count;

        public virtual bool IsReadOnly => false;

        public virtual T this[int index]
        {
            get
            {
                return this.entries[index];
            }
            set
            {
                this.entries[index] = value;
            }
        }

        public int Size => this.Count;

        /// <summary>
        /// Size and this non-generic indexer give the same data to callers that only know
        /// IDataListSource.
        /// </summary>
        object IDataListSource.this[int index] => this[index];

        public virtual int IndexOf(T item)
        {
            return this.entries.IndexOf(item);
        }

        public virtual bool Contains(T item)
        {
            return this.entries.Contains(item);
        }

        public virtual bool Remove(T item)
        {
            // Only the first entry equal to item is removed, found by IndexOf; when none matches,
            // false comes back and no event is raised.
            int index = this.IndexOf(item);
            if (index < 0)
                return false;
            this.RemoveAt(index);
            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.entries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        protected void OnDataAdded(object data, int index = -1)
        {
            this.DataAdded?.Invoke(this, new ListDataEventArgs(data, index));
        }

        protected void OnDataRemoved(object data, int index)
        {
            this.DataRemoved?.Invoke(this, new ListDataEventArgs(data, index));
        }

        /// <summary>
        /// An empty list.
        /// </summary>
        public DataListSource() : this(null)
        {
        }

    }

    public class ListDataEventArgs : EventArgs
    {
        object data;
        int index;

        public object Data
        {
            get
            {
                return data;
            }
            private set
            {
                data = value;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
            private set
            {
                index = value;
            }
        }

        public ListDataEventArgs(object data, int index = -1)
        {
            this.Data = data;
            this.Index = index;
        }
    }
}
