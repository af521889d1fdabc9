/*
 * Owns a native installation-settings object and lets callers attach a download configuration and
 * a decompression configuration to it. The public constructor creates the native object through
 * ConstructNative, while the internal constructor adopts a pointer made elsewhere. Both setters
 * hand the native object the pointer of the given configuration, read through INativeReference.
 * Dispose runs the Disposing handlers and then destroys the native object once, zeroing the
 * pointer.
 */
namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    public class InstallationSettings : IDisposable, INativeReference
    {
        /// <summary>
        /// Each import binds by name to a symbol in "__Internal", the running executable, with
        /// cdecl calling, and takes the native settings pointer first.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void InstallationSettingsAdapter_Destruct(System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr InstallationSettingsAdapter_Construct_();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void InstallationSettingsAdapter_SetDownloadSettings(global::System.IntPtr self, global::System.IntPtr i_value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr InstallationSettingsAdapter_GetDownloadSettings(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void InstallationSettingsAdapter_SetDecompressionSettings(global::System.IntPtr self, global::System.IntPtr i_value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr InstallationSettingsAdapter_GetDecompressionSettings(global::System.IntPtr self);

        /// <summary>
        /// Explicit interface implementation, so the handle is read only through an
        /// INativeReference cast, the same way the setters below read the handles of their
        /// configuration values.
        /// </summary>
        [DoNotSerializeAttribute]
        System.IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        [DoNotSerialize]
        private System.IntPtr self;

        /// <summary>
        /// Holds the Disposing subscribers as one multicast delegate, invoked in the order they
        /// were added.
        /// </summary>
        private Action disposingHandlers;

        /// <summary>
        /// Becomes true on the first Dispose2 call, after which Dispose2 does nothing.
        /// </summary>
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
        internal InstallationSettings(System.IntPtr _self)
        {
            InitSelf(_self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(System.IntPtr _self)
        {
            self = _self;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // A zero pointer skips Destruct, and resetting to zero afterwards keeps a repeated
            // call from destroying the same native object twice.
            if (self != System.IntPtr.Zero)
            {
                InstallationSettingsAdapter_Destruct(self);
                self = System.IntPtr.Zero;
            }
        }

        /// <summary>
        ///     <para>Release all resources</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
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
            // Dispose2(true) has already destroyed the native object, so finalization is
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative()
        {
            self = InstallationSettingsAdapter_Construct_();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstallationSettings()
        {
            ConstructNative();
        }

        /// <summary>
        /// <para> The native download settings. </para>
        /// </summary>
        public DownloadConfiguration DownloadSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The cast reaches the explicit Self property; with a null value, reading Self
                // throws NullReferenceException before any native call is made.
                InstallationSettingsAdapter_SetDownloadSettings(self, ((INativeReference)value).Self);
            }
        }

        /// <summary>
        /// <para> The native decompression settings. </para>
        /// </summary>
        public DecompressionConfiguration DecompressionSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                InstallationSettingsAdapter_SetDecompressionSettings(self, ((INativeReference)value).Self);
            }
        }
    }
}
