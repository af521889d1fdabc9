/*
 * Wraps a native installation-finished event object, held as a pointer, and exposes its asset set,
 * its three outcome flags, its result and its cancellation reason as properties that call native
 * code on every read. The pointer comes in through the internal constructor, which passes it to
 * InitSelf; no code in this class creates the native object. Dispose runs any Disposing handlers
 * first, then destroys the native object once and zeroes the pointer, so any later read passes a
 * zero pointer to native code.
 */
namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    internal class InstallationFinishedEventData_private : IDisposable, INativeReference
    {
        /// <summary>
        /// Every import binds by name to a symbol in "__Internal", the running executable itself,
        /// using the cdecl convention, and takes the wrapped native pointer as its first argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void InstallationFinishedEventData_private_Destruct(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr InstallationFinishedEventData_private_GetContext(global::System.IntPtr self);

        /// <summary>
        /// U1 marshals the native return as a single byte, so any nonzero byte reads as true.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool InstallationFinishedEventData_private_IsCancelled(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool InstallationFinishedEventData_private_IsSucceeded(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool InstallationFinishedEventData_private_IsFailed(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr InstallationFinishedEventData_private_GetResult(global::System.IntPtr self);

        /// <summary>
        /// The enum comes back by value as its underlying integer, with no handle to release.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::Manhattan.CancellationReason InstallationFinishedEventData_private_GetCancellationReason(global::System.IntPtr self);

        /// <summary>
        /// Explicit interface implementation: the raw handle is reachable only by casting to
        /// INativeReference, which lets other wrappers pass it into their own native calls without
        /// adding it to this class's public surface.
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
        /// Multicast delegate behind the Disposing event; a handler added twice runs twice, and
        /// removing one that was never added changes nothing.
        /// </summary>
        private Action disposingHandlers;

        /// <summary>
        /// Set on the first Dispose2 call, whatever the argument, so every later call returns at
        /// once.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Protected, so only derived classes can subscribe to run cleanup before the native object
        /// is destroyed.
        /// </summary>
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
        internal InstallationFinishedEventData_private(global::System.IntPtr _self)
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
            // Zero means never set or already destroyed, so Destruct is skipped; zeroing right
            // after the call stops a second destruct on the same pointer.
            if (self != IntPtr.Zero)
            {
                InstallationFinishedEventData_private_Destruct(self);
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
            // The native object is already released by Dispose2(true), so the runtime is told it
            // need not finalize this instance.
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
            get { return (AssetSet)PInvokeUtilities.IntPtrToObject(InstallationFinishedEventData_private_GetContext(self), typeof(AssetSet)); }
        }

        /// <summary>
        /// Each flag is its own native call, so reading all three costs three calls, each made at
        /// the moment of reading.
        /// </summary>
        public bool IsCancelled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return InstallationFinishedEventData_private_IsCancelled(self); }
        }

        public bool IsSucceeded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return InstallationFinishedEventData_private_IsSucceeded(self); }
        }

        public bool IsFailed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return InstallationFinishedEventData_private_IsFailed(self); }
        }

        /// <summary>
        /// A new Result wrapper on each read.
        /// </summary>
        public Result Result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Result(InstallationFinishedEventData_private_GetResult(self)); }
        }

        public CancellationReason CancellationReason
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return InstallationFinishedEventData_private_GetCancellationReason(self); }
        }
    }
}
