/*
 * Wraps a native uninstallation-started event object whose only exposed data is its asset set,
 * read from native code on each access. The pointer comes in through the internal constructor and
 * InitSelf, and this class never allocates it. Dispose runs any Disposing handlers and then
 * destroys the native object once, zeroing the pointer afterwards.
 */
namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    internal class UninstallationStartedEventData_private : IDisposable, INativeReference
    {
        /// <summary>
        /// Both imports bind by name to symbols in "__Internal", the running executable, with cdecl
        /// calling, and take the event pointer first.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void UninstallationStartedEventData_private_Destruct(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr UninstallationStartedEventData_private_GetContext(global::System.IntPtr self);

        /// <summary>
        /// Explicit interface implementation, so the raw pointer is read only through an
        /// INativeReference cast.
        /// </summary>
        [DoNotSerializeAttribute]
        global::System.IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        [DoNotSerialize]
        private System.IntPtr self;

        /// <summary>
        /// Multicast delegate behind the protected Disposing event, invoked once, just before the
        /// native object is destroyed.
        /// </summary>
        private Action disposingHandlers;

        private bool disposed;

        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                disposingHandlers += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                disposingHandlers -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal UninstallationStartedEventData_private(global::System.IntPtr _self)
        {
            InitSelf(_self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(global::System.IntPtr _self)
        {
            self = _self;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // A zero pointer skips Destruct, and resetting to zero after the call makes a repeat
            // call harmless.
            if (self != IntPtr.Zero)
            {
                UninstallationStartedEventData_private_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        ///     <para>Release all resources</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void global::System.IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        ///     <para>Release all resources</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
            // The native object is already gone after Dispose2(true), so finalization is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // Handlers run while the native object still exists; the flag keeps the destruct to one run.
            if (!disposed)
            {
                if (disposing)
                {
                    disposingHandlers?.Invoke();
                    CloseHandle();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// The asset set of the event, read from native code on each access.
        /// </summary>
        public AssetSet Context
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (AssetSet)PInvokeUtilities.IntPtrToObject(UninstallationStartedEventData_private_GetContext(self), typeof(AssetSet)); }
        }
    }
}
