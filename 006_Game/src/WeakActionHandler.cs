/*
 * Calls an action without keeping its target object alive. The target is held weakly, and each
 * Handler call rebuilds a delegate from the stored method for the target if it still exists;
 * otherwise the event is dropped.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Reflection;

namespace Game
{
    public sealed class WeakActionHandler<T>
    {
        readonly WeakReference _targetReference;
        readonly MethodInfo _method;

        public WeakActionHandler(Action<T> callback)
        {
            _targetReference = new WeakReference(callback.Target, false);

            _method = callback.GetMethodInfo();
        }

        public void Handler(T e)
        {
            var target = _targetReference.Target;

            if (target != null)
            {
                Action<T> callback;
#pragma warning disable 618
                callback = Delegate.CreateDelegate(typeof(Action<T>), target, _method) as Action<T>;
#pragma warning restore 618

                callback?.Invoke(e);
            }
        }
    }
}
