namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Wraps one native uninstallation-finished event object. It exposes the same outcome queries
    /// as the installation-finished event.
    /// </summary>
    internal class UninstallationFinishedEventData_private : IDisposable, INativeReference
    {
        /// <summary>
        /// "__Internal" binds to symbols in the running executable rather than a separate library.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void UninstallationFinishedEventData_private_Destruct(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr UninstallationFinishedEventData_private_GetContext(global::System.IntPtr self);

        /// <summary>
        /// U1 reads the native bool as one byte. Four-byte default marshaling would pick up bytes
        /// the native side never wrote.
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
        /// The enum crosses as its underlying integer, so native and managed definitions must agree
        /// on width and values.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::Manhattan.CancellationReason UninstallationFinishedEventData_private_GetCancellationReason(global::System.IntPtr self);

        [DoNotSerializeAttribute]
        global::System.IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Not serialized: a native address has no meaning outside this process.
        /// </summary>
        [DoNotSerialize]
        private System.IntPtr self;

        private Action disposingHandlers;

        /// <summary>
        /// Marks the handle as released so the native object is destructed at most once.
        /// </summary>
        private bool disposed;

        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal UninstallationFinishedEventData_private(global::System.IntPtr _self)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(global::System.IntPtr _self)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {

        }

        /// <summary>
        ///     <para>Release all resources</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void global::System.IDisposable.Dispose()
        {

        }

        /// <summary>
        ///     <para>Release all resources</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {

        }

        /// <summary>
        /// By the usual dispose pattern, disposing is false during finalization, when other managed
        /// objects such as the Disposing handlers must not be used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {

        }
    }
}
