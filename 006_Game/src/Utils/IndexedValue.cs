/*
 * Pairs an index with a value in an immutable struct; Deconstruct lets callers write var (index,
 * value) = item.
 */
using System;

namespace Game.Utils
{
    public struct IndexedValue<TIndex, TValue>
    {
        public TIndex Index { get; }
        public TValue Value { get; }

        public IndexedValue(TIndex index, TValue value)
        {
            Index = index;
            Value = value;
        }

        public void Deconstruct(out TIndex index, out TValue value)
        {
            index = Index;
            value = Value;
        }
    }
}
