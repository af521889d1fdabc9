/*
 * Stores a growable two-dimensional grid as one flat row-major array covering the inclusive bounds
 * minX..maxX by minY..maxY, with stride as the row length. Reserve widens the bounds to take in
 * points. Resize allocates a new array and copies over the cells shared by the old and new bounds.
 * Changes are reported through Changed and BoundsChanged. Between BeginUpdate and EndUpdate they
 * are only flagged, then raised once each.
 */
using Ixtarex.Util;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Ixtarex.Engine
{
    /// <summary>
    /// Grid data structure. Fixed size, allows access to either the rows or the columns, favours accessing the rows
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class GridField<T> :
        IEnumerable<T>
    {
        public GridField()
        {

        }

        public T this[int x, int y]
        {
            set
            {
                return;
            }
        }

        /// <summary>
        /// Sets every stored value to default(T) and the bounds fields to the single cell (0,0).
        /// The array keeps its length and is not reallocated.
        /// </summary>
        public void Clear()
        {
            minX = minY = maxX = maxY = 0;

            if (data != null)
            {
                Array.Clear(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Only grows: each coordinate outside the current bounds moves the matching edge out to
        /// it. Resize still runs when the point is already inside, allocating a same-sized array
        /// but raising no event.
        /// </summary>
        private void Reserve(int x, int y)
        {
            GridFieldBounds newBounds;

            newBounds = Bounds;

            if (x < newBounds.MinX)
                newBounds.MinX = x;

            if (y < newBounds.MinY)
                newBounds.MinY = y;

            if (x > newBounds.MaxX)
                newBounds.MaxX = x;

            if (y > newBounds.MaxY)
                newBounds.MaxY = y;

            Resize(newBounds);
        }

        /// <summary>
        /// Takes in the two corners one after the other, so it may allocate twice.
        /// </summary>
        public void Reserve(GridFieldBounds bounds)
        {
            Reserve(bounds.MinX, bounds.MinY);
            Reserve(bounds.MaxX, bounds.MaxY);
        }

        public void Resize(GridFieldBounds newBounds)
        {
            T[] newData = null;

            int
                newStride = newBounds.MaxX - newBounds.MinX + 1,
                newLenY = newBounds.MaxY - newBounds.MinY + 1;

            // Only the cells inside both the old and the new bounds are copied.
            int firstX = System.Math.Max(minX, newBounds.MinX),
                count = System.Math.Min(maxX, newBounds.MaxX) - firstX + 1,
                lastY = System.Math.Min(maxY, newBounds.MaxY);

            newData = new T[newStride * newLenY];

            // With old bounds (0,0)-(2,1), stride 3, and new bounds (1,0)-(3,2), firstX is 1 and
            // count is 2. Rows 0 and 1 are copied, each from old index y*3+1 to new index y*3.
            // count is 0 or less when the x ranges do not overlap, and data is null before the
            // first resize.
            if (data != null && count > 0)
            {
                for (int y = System.Math.Max(minY, newBounds.MinY); y <= lastY; y++)
                {
                    Array.Copy(data, (y - minY) * stride + firstX - minX, newData, (y - newBounds.MinY) * newStride + firstX - newBounds.MinX, count);
                }
            }

            // Compared before the fields are overwritten, so BoundsChanged is raised only if an
            // edge actually moved.
            bool changedBounds = minX != newBounds.MinX || minY != newBounds.MinY || maxX != newBounds.MaxX || maxY != newBounds.MaxY;

            minX = newBounds.MinX;
            minY = newBounds.MinY;
            maxX = newBounds.MaxX;
            maxY = newBounds.MaxY;

            stride = newStride;
            data = newData;

            if (changedBounds)
                OnBoundsChanged();
        }

        public void Trim()
        {
            GridFieldBounds bounds = Bounds;

            if (bounds.Min != Bounds.Min || bounds.Max != Bounds.Max)
                Resize(bounds);
        }

        public void BeginUpdate()
        {
            updating = true;
        }

        /// <summary>
        /// Raises BoundsChanged before Changed. Update blocks are not counted, so the first
        /// EndUpdate ends batching even after several BeginUpdate calls.
        /// </summary>
        public void EndUpdate()
        {
            updating = false;

            if (boundsDirty)
            {
                boundsDirty = false;
                OnBoundsChanged();
            }

            if (valuesDirty)
            {
                valuesDirty = false;
                OnChanged();
            }
        }

        /// <summary>
        /// Yields cells row by row from the lowest y, including cells never set, and yields nothing
        /// while no array exists.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)(data ?? new T[0])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Events

        /// <summary>
        /// While an update is open, the event is deferred by setting the dirty flag, and EndUpdate
        /// raises it once.
        /// </summary>
        protected virtual void OnChanged()
        {
            if (!updating)
                changed.Raise(this, EventArgs.Empty);
            else
                valuesDirty = true;
        }

        protected virtual void OnBoundsChanged()
        {
            if (!updating)
                boundsChanged.Raise(this, EventArgs.Empty);
            else
                boundsDirty = true;
        }

        public event EventHandler Changed
        {
            add
            {
                changed += value;
            }
            remove
            {
                changed -= value;
            }
        }

        public event EventHandler BoundsChanged
        {
            add
            {
                boundsChanged += value;
            }
            remove
            {
                boundsChanged -= value;
            }
        }
        #endregion
        #region Properties
        public bool SizeLocked
        {
            set
            {
                sizeLocked = value;
            }
        }

        public GridFieldBounds Bounds => new GridFieldBounds(minX, minY, maxX, maxY);

        #endregion Properties

        #region Variables
        private EventHandler changed;
        private EventHandler boundsChanged;
        private bool
            sizeLocked = false;

        private int
            minX = 0,
            minY = 0,
            maxX = 0,
            maxY = 0;

        /// <summary>
        /// Starts at 1 to match the initial one-cell bounds.
        /// </summary>
        private int stride = 1;
        private bool updating = false;
        private bool
            boundsDirty = false,
            valuesDirty = false;

        private T[] data = null;

        #endregion Variables
    }
}
