using Ixtarex.Engine;
using System;

namespace Game.Utils
{
    public static class IDisposableExtension
    {
        public static void DisposeOnRenderThread(this IDisposable subject)
        {
        }

        /// <summary>
        /// Adds the subscription to those held in disposables, so that one Dispose releases them all.
        /// </summary>
        public static void AddTo(this IDisposable subject, ref IDisposable disposables)
        {
            disposables = disposables == null ? subject : new System.Reactive.Disposables.CompositeDisposable(disposables, subject);
        }
    }
}
