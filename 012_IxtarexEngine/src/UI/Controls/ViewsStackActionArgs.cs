/*
 * Carries one stack change to listeners: the view concerned, the action kind, the argument array
 * and the ViewsStack that raised it, each as a read-write property. ViewsStack builds a new
 * instance for each callback, passing Target and Action to the constructor and filling Args and
 * Stack by initializer. The instances it builds carry Push, Insert, Pop or Remove.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls
{
    public class ViewsStackActionArgs<T> : EventArgs where T : DisplayObjectContainer
    {
        public enum ActionType
        {
            None,
            Push,
            Switch,
            Insert,
            Pop,
            PopAll,
            PopAllAbove,
            Remove,
            Shift,
            Unshift,
            Add
        }
        private ViewsStackActionArgs<T>.ActionType action;

        private T target;

        private object[] args;

        private ViewsStack<T> stack;

        /// <summary>
        /// Args and Stack stay null until set; ViewsStack leaves Args null for Pop and RemoveAt,
        /// and an Insert without arguments gives an empty array.
        /// </summary>
        public ViewsStackActionArgs(T target, ViewsStackActionArgs<T>.ActionType action)
        {
            this.target = target;
            this.action = action;
        }

        /// <summary>
        /// The setters are public, and each ViewsStack operation hands the same instance to the
        /// view's callback and then to Change, so a view that changes Action or Target there
        /// changes what Change listeners receive.
        /// </summary>
        public ViewsStackActionArgs<T>.ActionType Action
        {
            get
            {
                return action;
            }
            set
            {
                action = value;
            }
        }

        public T Target
        {
            get
            {
                return target;
            }
            set
            {
                target = value;
            }
        }

        public object[] Args
        {
            get
            {
                return args;
            }
            set
            {
                args = value;
            }
        }

        public ViewsStack<T> Stack
        {
            get
            {
                return stack;
            }
            set
            {
                stack = value;
            }
        }
    }
}
