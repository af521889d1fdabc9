/*
 * Wraps a native uninstallation-finished event object, held as a pointer, and exposes its asset
 * set, its outcome flags, its result and its cancellation reason as properties that query native
 * code on each read. The internal constructor receives the pointer and stores it through InitSelf;
 * no code in this class allocates the native object. Dispose invokes the Disposing handlers, then
 * destroys the native object once and sets the pointer to zero, so any later read hands native
 * code a zero pointer.
 */
namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    internal class UninstallationFinishedEventData_private : IDisposable, INativeReference
    {
        /// <summary>
        /// The imports bind by name to symbols in "__Internal", the running executable, with the
        /// cdecl convention, and each takes the event's native pointer as its first argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void UninstallationFinishedEventData_private_Destruct(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr UninstallationFinishedEventData_private_GetContext(global::System.IntPtr self);

        /// <summary>
        /// Marshalled as one byte (U1), so any nonzero byte the native side returns becomes true.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool UninstallationFinishedEventData_private_IsCancelled(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool UninstallationFinishedEventData_private_IsSucceeded(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool UninstallationFinishedEventData_private_IsFailed(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr UninstallationFinishedEventData_private_GetResult(global::System.IntPtr self);

        /// <summary>
        /// The enum crosses as its underlying integer, by value, with nothing to free.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::Manhattan.CancellationReason UninstallationFinishedEventData_private_GetCancellationReason(global::System.IntPtr self);

        /// <summary>
        /// The handle is visible only through an INativeReference cast, which keeps the raw pointer
        /// off the public surface while other wrappers can still pass it into native calls.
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
        /// Multicast delegate behind Disposing; adding a handler twice makes it run twice, and
        /// removing an unknown handler leaves the list unchanged.
        /// </summary>
        private Action disposingHandlers;

        /// <summary>
        /// Latches true on the first Dispose2 call, with either argument, so every later call does
        /// nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Protected, so only derived classes can hook cleanup that must happen before the native
        /// object goes away.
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
        internal UninstallationFinishedEventData_private(global::System.IntPtr _self)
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
            // A zero pointer means there is nothing to destroy; clearing it after Destruct turns a
            // second CloseHandle into a no-op.
            if (self != IntPtr.Zero)
            {
                UninstallationFinishedEventData_private_Destruct(self);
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
            // Dispose2(true) has already destroyed the native object, so the runtime can skip
            // finalizing this instance.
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
            get { return (AssetSet)PInvokeUtilities.IntPtrToObject(UninstallationFinishedEventData_private_GetContext(self), typeof(AssetSet)); }
        }

        /// <summary>
        /// Each outcome flag is a separate native query made at the moment it is read, so three
        /// reads mean three calls.
        /// </summary>
        public bool IsCancelled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UninstallationFinishedEventData_private_IsCancelled(self); }
        }

        public bool IsSucceeded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UninstallationFinishedEventData_private_IsSucceeded(self); }
        }

        public bool IsFailed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UninstallationFinishedEventData_private_IsFailed(self); }
        }

        /// <summary>
        /// A new Result wrapper on each read.
        /// </summary>
        public Result Result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Result(UninstallationFinishedEventData_private_GetResult(self)); }
        }

        public CancellationReason CancellationReason
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UninstallationFinishedEventData_private_GetCancellationReason(self); }
        }
    }
}
