namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Wraps one native uninstallation-started event object. Unlike the finished events it exposes
    /// only the context pointer.
    /// </summary>
    internal class UninstallationStartedEventData_private : IDisposable, INativeReference
    {
        /// <summary>
        /// "__Internal" binds to symbols inside the running executable, so the native code must be
        /// linked into the app.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void UninstallationStartedEventData_private_Destruct(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr UninstallationStartedEventData_private_GetContext(global::System.IntPtr self);

        [DoNotSerializeAttribute]
        global::System.IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Not serialized, since a native address is only meaningful in the current process.
        /// </summary>
        [DoNotSerialize]
        private System.IntPtr self;

        private Action disposingHandlers;

        /// <summary>
        /// Guards against destructing the same native object twice.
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
        internal UninstallationStartedEventData_private(global::System.IntPtr _self)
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {

        }
    }
}
