/*
 * Adapts a delegate to IProgress<T>. Each Report call runs the stored delegate directly with the
 * reported value, on the reporting thread, before it returns.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class ActionProgress<T> : IProgress<T>
    {
        private Action<T> action;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionProgress(Action<T> action)
        {
            this.action = action;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Report(T value)
        {
            this.action(value);
        }
    }
}
