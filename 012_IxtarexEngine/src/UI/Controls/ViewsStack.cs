using System;
using System.Collections;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// Stack of views. T must derive from DisplayObjectContainer, so every entry is itself a
    /// container and can hold child display objects.
    /// </summary>
    public class ViewsStack<T> : IList<T>, IReadOnlyList<T> where T : DisplayObjectContainer
    {
        public delegate void ChangeHandler(object sender, ViewsStackActionArgs<T> args);

        /// <summary>
        /// Change is a public delegate field rather than an event. Outside code can overwrite or
        /// invoke it directly, so subscribers should combine handlers with +=.
        /// </summary>
        public ChangeHandler Change;

        private DisplayObjectContainer defaultContainer;

        internal List<T> stack = new List<T>();

        /// <summary>
        /// Keyed by the view's Type, so a Dictionary allows at most one container per type.
        /// </summary>
        private Dictionary<Type, DisplayObjectContainer> containerByType = new Dictionary<Type, DisplayObjectContainer>();

        /// <summary>
        /// Defaults to ActionType.None, the enum's first member, until it is assigned.
        /// </summary>
        internal ViewsStackActionArgs<T>.ActionType currentAction;

        /// <summary>
        /// A Queue yields pending actions in the order they were enqueued.
        /// </summary>
        private Queue<StackAction> actionQueue = new Queue<StackAction>();

        internal T currentTarget;

        private object[] currentArgs;

        public DisplayObjectContainer DefaultContainer
        {
            set
            {
            }
        }

        public T Top { get; }

        public T Bottom { get; }

        public int Count { get; }

        public bool IsReadOnly { get; }

        public T this[int index]
        {
            set
            {
            }
        }

        public void Push(Type type, object param)
        {
        }

        public void PopAllAbove(T item)
        {
        }

        public void PopAllAbove(Type type)
        {
        }

        public void PopAll()
        {
        }

        public void RegisterTypeContainer(Type type, DisplayObjectContainer container)
        {
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
        }

        public void CopyTo(Array array, int index)
        {
        }

        public void Add(T item)
        {
        }

        public void Add(Type type)
        {
        }

        public void Insert(int index, T item)
        {
        }

        /// <summary>
        /// Called with no extra arguments, args arrives as an empty array. An explicit null passes
        /// null.
        /// </summary>
        public void Insert(int index, T item, params object[] args)
        {
        }

        public void Insert(int index, Type type, params object[] args)
        {
        }

        /// <summary>
        /// A T argument binds to Insert(int, T) instead, because that overload is more specific
        /// than object.
        /// </summary>
        public void Insert(int index, object value)
        {
        }

        public void Remove(Type type)
        {
        }

        public void Remove(object value)
        {
        }

        public void RemoveAt(int index)
        {
        }

        public void Clear()
        {
        }

        private void ClearActionArgs()
        {
        }

        internal virtual void ViewAdded(T item)
        {
        }

        internal virtual void ViewPushed(T item, params object[] args)
        {
        }

        internal virtual void ViewGotFocus(T item)
        {
        }

        internal virtual void ViewLostFocus(T item)
        {
        }

        internal virtual void ViewPopped(T item)
        {
        }

        internal virtual void ViewRemoved(T item)
        {
        }

        private void DisposeOf(T item)
        {
        }

        /// <summary>
        /// Value type: each copy has its own fields, but copies still share the same Params array.
        /// </summary>
        private struct StackAction
        {
            public ViewsStackActionArgs<T>.ActionType ActionType;
            public T View;
            public Type ViewType;
            public object[] Params;
        }
    }
}
