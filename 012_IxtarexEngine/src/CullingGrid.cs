/*
 * Buckets objects into a sparse grid of square cells over the XZ plane. Add turns an object's XZ
 * bounds into an inclusive range of integer cell keys and appends the object to every cell in that
 * range, creating lists on demand, so one object can sit in several cells. Setting
 * PositionSelector does not store the function; it rebuilds every cell from the current contents
 * through Recell.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class CullingGrid
    {
        private float cellSize;

        public CullingGrid(float cellSize, Func<PvsManager.ObjectInfo, Vector2> positionSelector)
        {
            this.cellSize = cellSize;
            // This must be created before PositionSelector is assigned below, because that setter
            // runs Recell, which reads cells.
            cells = new Dictionary<Key, List<PvsManager.ObjectInfo>>();

            this.PositionSelector = positionSelector;
        }

        /// <summary>
        /// Non-positive values are ignored. A new size affects only keys computed by later Add
        /// calls.
        /// </summary>
        public float CellSize { set => cellSize = (value > 0) ? value : cellSize; }

        public void Add(PvsManager.ObjectInfo value)
        {
            // Get box bounds
            var box = value.bounds.BoundsXZ;

            // Get key range
            Key.GetRangeEdgeKeys(box, cellSize, out var minKey, out var maxKey);

            // Add to entire cell range
            for (var x = minKey.X; x <= maxKey.X; x++)
                for (var y = minKey.Y; y <= maxKey.Y; y++)
                {
                    // Both ends are inclusive: a box from (0.5, 0.5) to (2.2, 0.9) with cell size
                    // 1 spans X 0..2 and Y 0..0, so three cells.
                    var key = new Key { X = x, Y = y };
                    if (!cells.TryGetValue(key, out var list))
                        cells[key] = list = new List<PvsManager.ObjectInfo>();
                    list.Add(value);
                }
        }

        public Func<PvsManager.ObjectInfo, Vector2> PositionSelector { set => Recell(); }

        private Dictionary<Key, List<PvsManager.ObjectInfo>> cells;
        public IEnumerable<PvsManager.ObjectInfo> AllPoints { get => from l in cells.Values from c in l select c; }

        private void Recell()
        {
            // Snapshot first, because AllPoints reads lazily from the dictionary that is cleared
            // next; once each, since Add puts an object back into every cell it spans.
            var all = AllPoints.Distinct().ToArray();
            cells.Clear();

            foreach (var point in all)
                Add(point);
        }

        public void TrimExcess()
        {
            cells.Values.ForEach(l => l.TrimExcess());
        }

        public struct Key : IEquatable<Key>
        {
            public int X;
            public int Y;

            public Key(Vector2 position, float cellSize)
            {
                // Floor rather than truncation keeps negative coordinates in the right cell: with
                // cell size 2, -0.5 gives -1 and 3.9 gives 1.
                this.X = (int)Math.Floor(position.X / cellSize);
                this.Y = (int)Math.Floor(position.Y / cellSize);
            }

            public bool Equals(Key other) => X == other.X && Y == other.Y;

            public static void GetRangeEdgeKeys(AxisBox2 box, float cellSize, out Key minKey, out Key maxKey)
            {
                minKey = new Key(box.Min, cellSize);
                maxKey = new Key(box.Max, cellSize);
            }
        }
    }
}
