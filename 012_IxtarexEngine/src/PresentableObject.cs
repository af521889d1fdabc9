/*
 * Double-buffers a value of T: writers get one instance through Mutable and readers the other
 * through Presentable. The first Presentable read after a write swaps the two roles without
 * copying any data.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public class PresentableObject<T> where T : new()
    {
        private bool dirty = true;

        private int MutableIdx = 0;
        private List<T> Objects = new List<T>{ new T(), new T() };

        public PresentableObject(T mutable, T presentable)
        {
            Objects = new List<T> { mutable, presentable };
            MutableIdx = 0;
        }

        public PresentableObject()
        {
        }

        public bool Dirty
        {
            set
            {
                dirty = value;
            }
        }

        public T Mutable
        {
            get
            {
                dirty = true;

                return Objects[MutableIdx];
            }
        }

        public T Presentable
        {
            get
            {
                if (dirty)
                {
                    // Example: after writes to Objects[0], this flip makes Objects[0] presentable
                    // and hands Objects[1], with whatever it last held, to the next writer.
                    MutableIdx = 1 - MutableIdx;
                    
                    dirty = false;
                }

                return Objects[1 - MutableIdx];
            }
        }

        public void ForEach(Action<T> action)
        {
            foreach (var state in Objects)
            {
                action(state);
            }
        }
    }
}
