/*
 * Keeps an ordered list of display containers whose last element is the top, the view with the
 * focus, and mirrors each change onto the display list. A view entering is added to the container
 * registered for its exact type or else to the default one, and a view leaving is removed from its
 * parent. Push, Pop, Insert and RemoveAt record action, target and arguments in shared fields,
 * take focus from the old top when the top changes, call an internal hook, the view's
 * IViewsStackItem callback and Change, then focus the new top and clear the fields. The other
 * members run through these four.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls
{
    public class ViewsStack<T> : IList<T>, IReadOnlyList<T> where T : DisplayObjectContainer
    {
        public delegate void ChangeHandler(object sender, ViewsStackActionArgs<T> args);

        /// <summary>
        /// A public field, invoked through ?. so it may be null; it runs after the hook and the
        /// view's own callback and before focus moves to the new top.
        /// </summary>
        public ChangeHandler Change;

        /// <summary>
        /// When this is null and the view's type has no registered container, the view enters the
        /// stack without being added to any container.
        /// </summary>
        private DisplayObjectContainer defaultContainer;

        internal List<T> stack = new List<T>();

        /// <summary>
        /// Looked up with item.GetType(), the exact runtime type, so a subclass of a registered
        /// type falls back to the default container.
        /// </summary>
        private Dictionary<Type, DisplayObjectContainer> containerByType = new Dictionary<Type, DisplayObjectContainer>();

        /// <summary>
        /// Holds values only while one operation runs; ClearActionArgs resets it at the end. An
        /// operation started from inside a callback overwrites these fields and clears them on
        /// return, so the outer operation's later focus args carry None and null arguments.
        /// </summary>
        internal ViewsStackActionArgs<T>.ActionType currentAction;

        private Queue<StackAction> actionQueue = new Queue<StackAction>();

        internal T currentTarget;

        private object[] currentArgs;

        public DisplayObjectContainer DefaultContainer
        {
            set
            {
                defaultContainer = value;
            }
        }

        /// <summary>
        /// Null when empty; Pop, PopAll and the PopAllAbove loops stop on that null.
        /// </summary>
        public T Top { get { return stack.Count > 0 ? stack[stack.Count - 1] : null; } }

        public T Bottom { get { return stack.Count > 0 ? stack[0] : null; } }

        public int Count { get { return stack.Count; } }

        public bool IsReadOnly { get { return false; } }

        /// <summary>
        /// The views that are on the stack, bottom first; the top one has the focus.
        /// </summary>
        public int ActiveSize { get { return stack.Count; } }

        /// <summary>
        /// Minus one when the stack is empty.
        /// </summary>
        public int ActiveIndex { get { return stack.Count - 1; } }

        public T this[int index]
        {
            get
            {
                return stack[index];
            }
            // Runs a full removal and then a full insertion. Example: on [A, B, C], this[2] = D
            // removes C (C loses focus, B gains it), then 2 equals Count, so D goes on top (B
            // loses focus, D gains it).
            set
            {
                RemoveAt(index);
                Insert(index, value);
            }
        }

        public T Peek()
        {
            return Top;
        }

        /// <summary>
        /// Unlike Peek, which returns null on an empty stack, this throws
        /// ArgumentOutOfRangeException for an index outside 0 to Count - 1.
        /// </summary>
        public T PeekAt(int index)
        {
            return stack[index];
        }

        public bool IsEmpty()
        {
            return stack.Count == 0;
        }

        /// <summary>
        /// Puts the view on top: the view below loses the focus, the view is shown in its type's
        /// container and gets the focus.
        /// </summary>
        public void Push(T item, params object[] args)
        {
            // Captured before the list changes, so LoseFocus reaches the old top and not the new
            // item. Nothing checks for duplicates; pushing a view already on the stack gives it a
            // second entry.
            var previous = Top;
            currentAction = ViewsStackActionArgs<T>.ActionType.Push;
            currentTarget = item;
            currentArgs = args;
            if (previous != null)
                LoseFocus(previous);

            stack.Add(item);
            Show(item);
            // This one object goes to OnPush and to Change; the focus calls below build their own,
            // still marked Push because currentAction is cleared only at the end.
            var actionArgs = NewActionArgs(item);
            ViewPushed(item, args);
            (item as IViewsStackItem<T>)?.OnPush(actionArgs, args);
            Change?.Invoke(this, actionArgs);
            // Focus moves last, after the view is on the list, shown and announced.
            GetFocus(item);
            ClearActionArgs();
        }

        public void Push(Type type, object param)
        {
            // Activator.CreateInstance needs a public parameterless constructor, and the cast
            // throws InvalidCastException when the type is not a T; param reaches the view as a
            // one-element args array.
            Push((T)Activator.CreateInstance(type), param);
        }

        /// <summary>
        /// Takes the top view off and hides it; the view below gets the focus. Null when the stack
        /// is empty.
        /// </summary>
        public T Pop()
        {
            // An empty stack returns here, so no callback runs and the action fields are left as
            // they are.
            var item = Top;
            if (item == null)
                return null;

            currentAction = ViewsStackActionArgs<T>.ActionType.Pop;
            currentTarget = item;
            // Focus is taken while the view is still on top and still in its container.
            LoseFocus(item);
            stack.RemoveAt(stack.Count - 1);
            Hide(item);
            // Pop does not set currentArgs, so after any completed operation Args here is null.
            var actionArgs = NewActionArgs(item);
            ViewPopped(item);
            (item as IViewsStackItem<T>)?.OnPop(actionArgs);
            Change?.Invoke(this, actionArgs);
            // The new top is read after the removal: on [A, B], popping B gives A the focus, and
            // popping the last view gives focus to no view.
            if (Top != null)
                GetFocus(Top);
            ClearActionArgs();
            return item;
        }

        /// <summary>
        /// When the item is not in the stack, the loop pops every view. Example: on [A, B, C],
        /// PopAllAbove(B) pops only C.
        /// </summary>
        public void PopAllAbove(T item)
        {
            while (Top != null && Top != item)
                Pop();
        }

        /// <summary>
        /// IsInstanceOfType also matches subclasses and implementers; the loop stops at the first
        /// top that matches and empties the stack when none does.
        /// </summary>
        public void PopAllAbove(Type type)
        {
            while (Top != null && !type.IsInstanceOfType(Top))
                Pop();
        }

        public void PopAll()
        {
            // Each view leaves through Pop, so every one fires the Pop callbacks, top first.
            while (Top != null)
                Pop();
        }

        public void RegisterTypeContainer(Type type, DisplayObjectContainer container)
        {
            // Overwrites an earlier registration for the same type; views already shown stay in
            // their old container.
            containerByType[type] = container;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            stack.CopyTo(array, arrayIndex);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)stack).CopyTo(array, index);
        }

        public void Add(T item)
        {
            // Appends through Insert, so the view takes the focus like Push but fires ViewAdded
            // and OnAddedToStack instead of the push callbacks, with an empty args array.
            Insert(stack.Count, item);
        }

        public void Add(Type type)
        {
            Add((T)Activator.CreateInstance(type));
        }

        public void Insert(int index, T item)
        {
            // Passing an empty array makes Args non-null for callers of this overload.
            Insert(index, item, new object[0]);
        }

        public void Insert(int index, T item, params object[] args)
        {
            var previous = Top;
            currentAction = ViewsStackActionArgs<T>.ActionType.Insert;
            currentTarget = item;
            currentArgs = args;
            // Only an index at the end counts as on top; an index inside the stack leaves focus
            // unchanged, though the view is still shown. An index above Count passes this check,
            // but stack.Insert then throws after the old top has already lost focus.
            bool onTop = index >= stack.Count;
            if (onTop && previous != null)
                LoseFocus(previous);

            stack.Insert(index, item);
            Show(item);
            var actionArgs = NewActionArgs(item);
            ViewAdded(item);
            (item as IViewsStackItem<T>)?.OnAddedToStack(actionArgs);
            Change?.Invoke(this, actionArgs);
            if (onTop)
                GetFocus(item);
            ClearActionArgs();
        }

        public void Insert(int index, Type type, params object[] args)
        {
            Insert(index, (T)Activator.CreateInstance(type), args);
        }

        public void Insert(int index, object value)
        {
            // A Type is instantiated through the Type overload; any other value is cast to T, and
            // the cast throws InvalidCastException when it is not one.
            if (value is Type type)
                Insert(index, type);
            else
                Insert(index, (T)value);
        }

        public void Remove(Type type)
        {
            // FindLastIndex picks the topmost view of that type or a subtype, and only that one is
            // removed; when none matches, nothing happens.
            int index = stack.FindLastIndex(type.IsInstanceOfType);
            if (index >= 0)
                RemoveAt(index);
        }

        public void Remove(object value)
        {
            // Non-Type values go through the ICollection<T> removal, and its false result for an
            // absent view is dropped here.
            if (value is Type type)
                Remove(type);
            else
                ((ICollection<T>)this).Remove((T)value);
        }

        /// <summary>
        /// Takes the view out of the stack wherever it stands; when it was the top one, the view
        /// below gets the focus. An index outside the stack throws.
        /// </summary>
        public void RemoveAt(int index)
        {
            var item = stack[index];
            // Computed before the list shrinks, since afterwards Count - 1 points at a different
            // view.
            bool wasTop = index == stack.Count - 1;
            currentAction = ViewsStackActionArgs<T>.ActionType.Remove;
            currentTarget = item;
            if (wasTop)
                LoseFocus(item);

            stack.RemoveAt(index);
            Hide(item);
            // RemoveAt does not set currentArgs, so after any completed operation Args is null.
            var actionArgs = NewActionArgs(item);
            ViewRemoved(item);
            (item as IViewsStackItem<T>)?.OnRemovedFromStack(actionArgs);
            Change?.Invoke(this, actionArgs);
            if (wasTop && Top != null)
                GetFocus(Top);
            ClearActionArgs();
        }

        public void Clear()
        {
            // Removes from the top down, so each removal is a top removal. Example: on [A, B], B
            // loses focus and A gains it, then A loses it; the Remove callbacks fire, not the Pop
            // ones.
            while (stack.Count > 0)
                RemoveAt(stack.Count - 1);
        }

        public int IndexOf(T item)
        {
            return stack.IndexOf(item);
        }

        public bool Contains(T item)
        {
            return stack.Contains(item);
        }

        bool ICollection<T>.Remove(T item)
        {
            // IndexOf finds the lowest entry, so a view present twice loses only that one; an
            // absent view returns false with no callback.
            int index = stack.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates bottom to top; changing the stack during the loop throws
            // InvalidOperationException.
            return stack.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return stack.GetEnumerator();
        }

        private ViewsStackActionArgs<T> NewActionArgs(T item)
        {
            // Builds a new object on each call, holding the same args array the caller passed and
            // not a copy.
            return new ViewsStackActionArgs<T>(item, currentAction) { Args = currentArgs, Stack = this };
        }

        private void GetFocus(T item)
        {
            // The internal hook runs before the view's own callback, here and in LoseFocus, and
            // each focus callback gets a fresh args object marked with the current action.
            ViewGotFocus(item);
            (item as IViewsStackItem<T>)?.OnFocusIn(NewActionArgs(item));
        }

        private void LoseFocus(T item)
        {
            ViewLostFocus(item);
            (item as IViewsStackItem<T>)?.OnFocusOut(NewActionArgs(item));
        }

        /// <summary>
        /// A view is shown in the container registered for its type, else in the default one.
        /// </summary>
        private void Show(T item)
        {
            DisplayObjectContainer container;
            if (!containerByType.TryGetValue(item.GetType(), out container))
                container = defaultContainer;
            container?.AddChild(item);
        }

        private void Hide(T item)
        {
            // Removes the view from whatever parent it has, even one the stack did not choose; a
            // view with no parent is left as it is.
            item.Parent?.RemoveChild(item);
        }

        private void ClearActionArgs()
        {
            currentAction = ViewsStackActionArgs<T>.ActionType.None;
            currentTarget = null;
            currentArgs = null;
        }

        /// <summary>
        /// These internal virtual hooks do nothing in the base class and can be overridden only by
        /// subclasses in this assembly. ViewAdded, ViewPushed, ViewPopped and ViewRemoved run after
        /// the list and display change and before the view's callback and Change.
        /// </summary>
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
            item.Dispose();
        }

        private struct StackAction
        {
            public ViewsStackActionArgs<T>.ActionType ActionType;
            public T View;
            public Type ViewType;
            public object[] Params;
        }
    }
}
