/*
 * Holds a native download configuration object and sets its range size, bandwidth measurement,
 * bandwidth threshold and idle timeout from managed code. Public construction first creates a
 * default native object through ConstructNative and InitSelf, then the four-argument public
 * constructor applies each setting through its setter. The protected constructor instead passes
 * all four values to a native constructor in one call. The handle lives in self, is handed to
 * other wrappers through INativeReference.Self, and is destructed once by Dispose after the
 * Disposing event has run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public partial class DownloadConfiguration : IDisposable, INativeReference
    {
        #region PInvoke preamble
        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DownloadConfigurationAdapter_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_Construct_", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr DownloadConfigurationAdapter_Construct_();

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_Construct_UInt64_bool_double_UInt64", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr DownloadConfigurationAdapter_Construct_UInt64_bool_double_UInt64(ulong i_maxRangeSizeInBytes, [MarshalAs(UnmanagedType.U1)] bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, ulong i_idleTimeOut);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_SetMaxRangeSizeInBytes", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DownloadConfigurationAdapter_SetMaxRangeSizeInBytes(IntPtr self, ulong i_value);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_GetMaxRangeSizeInBytes", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern ulong DownloadConfigurationAdapter_GetMaxRangeSizeInBytes(IntPtr self);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_SetIsBandwidthMeasurementActive", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DownloadConfigurationAdapter_SetIsBandwidthMeasurementActive(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool i_value);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_GetIsBandwidthMeasurementActive", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern bool DownloadConfigurationAdapter_GetIsBandwidthMeasurementActive(IntPtr self);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_SetBandwidthThreasholdInKBs", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DownloadConfigurationAdapter_SetBandwidthThreasholdInKBs(IntPtr self, double i_value);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_GetBandwidthThreasholdInKBs", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern double DownloadConfigurationAdapter_GetBandwidthThreasholdInKBs(IntPtr self);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_SetIdleTimeoutInSeconds", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DownloadConfigurationAdapter_SetIdleTimeoutInSeconds(IntPtr self, ulong i_timeout);

        [DllImport("__Internal", EntryPoint = "DownloadConfigurationAdapter_GetIdleTimeoutInSeconds", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern ulong DownloadConfigurationAdapter_GetIdleTimeoutInSeconds(IntPtr self);
        #endregion

        #region member data
        /// <summary>
        /// Native handle. Zero means no object is held, which CloseHandle uses to skip a second
        /// destruct.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self = IntPtr.Zero;
        #endregion

        #region ManhattanEventFramework
        /// <summary>
        /// Starts with an empty handler, so Dispose can raise it without a null check even when
        /// nobody has subscribed.
        /// </summary>
        protected event Action Disposing = delegate {};

        /// <summary>
        /// Hooks for another part of this partial class, run when a handle is taken and released.
        /// </summary>
        partial void AddManhattanEventListeners();
        partial void RemoveManhattanEventListeners();
        #endregion

        /// <summary>
        /// Chains to the parameterless constructor so that a native object with default values
        /// exists before the four setters below write to it. Without that, the setters would pass a
        /// zero handle.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DownloadConfiguration(ulong i_maxRangeSizeInBytes, bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, TimeSpan i_idleTimeOut)
            : this()
        {
            MaxRangeSizeInBytes = i_maxRangeSizeInBytes;
            IsBandwidthMeasurementActive = i_isBandwidthMeasurementActive;
            BandwidthThreasholdInKBs = i_bandwidthThresholdInKBs;
            IdleTimeout = i_idleTimeOut;
        }

        /// <summary>
        /// Only whole seconds reach native code: the cast drops the fraction, so a TimeSpan of 2.9
        /// seconds is stored as 2.
        /// </summary>
        public TimeSpan IdleTimeout
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { SetIdleTimeoutInSeconds((ulong)value.TotalSeconds); }
        }

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        /// <summary>
        /// Adopts a handle already made by native code. self is still zero from its initializer
        /// here, so InitSelf always runs and the listener hook fires.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal DownloadConfiguration(IntPtr _self)
        {
            if (self == IntPtr.Zero)
            {
                InitSelf(_self);
            }
        }

        /// <summary>
        /// Sets the handle before calling the hook, so listeners added there can already reach the
        /// native object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
            AddManhattanEventListeners();
        }

        /// <summary>
        /// Listeners are removed before the native object is destructed, and self is zeroed
        /// afterwards, so repeated calls do nothing.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                RemoveManhattanEventListeners();
                DownloadConfigurationAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() => Dispose();

        private bool disposed = false;

        /// <summary>
        /// Both this method and the explicit IDisposable.Dispose end up here and forward to
        /// Dispose(true).
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// The disposing argument is not consulted: the first call raises Disposing and closes the
        /// handle, and the disposed flag makes every later call return at once.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return; 
            }

            // Raised while the handle is still valid, so subscribers can read or detach from the
            // native object before it goes away.
            Disposing();

            CloseHandle();
            disposed = true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative()
        {
            var handle = DownloadConfigurationAdapter_Construct_();
            InitSelf(handle);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DownloadConfiguration()
        {
            ConstructNative();
        }

        /// <summary>
        /// Sends all four values to the native constructor in one call. The timeout here is already
        /// an unsigned number, unlike the TimeSpan taken by the public constructor.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative(ulong i_maxRangeSizeInBytes, [MarshalAs(UnmanagedType.U1)] bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, ulong i_idleTimeOut)
        {
            var handle = DownloadConfigurationAdapter_Construct_UInt64_bool_double_UInt64(i_maxRangeSizeInBytes, i_isBandwidthMeasurementActive, i_bandwidthThresholdInKBs, i_idleTimeOut);
            InitSelf(handle);
        }

        /// <summary>
        /// Lets derived classes build a configured native object directly, skipping the default
        /// object and the four setter calls of the public path.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected DownloadConfiguration(ulong i_maxRangeSizeInBytes, [MarshalAs(UnmanagedType.U1)] bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, ulong i_idleTimeOut)
        {
            ConstructNative(i_maxRangeSizeInBytes, i_isBandwidthMeasurementActive, i_bandwidthThresholdInKBs, i_idleTimeOut);
        }

        /// <summary>
        /// The raw form behind IdleTimeout, taking seconds as an unsigned number.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void SetIdleTimeoutInSeconds(ulong i_timeout)
        {
            DownloadConfigurationAdapter_SetIdleTimeoutInSeconds(self, i_timeout);
        }

        /// <summary>
        /// Write-only, like the other settings: each assignment goes straight to the native object
        /// held in self.
        /// </summary>
        public ulong MaxRangeSizeInBytes
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { DownloadConfigurationAdapter_SetMaxRangeSizeInBytes(self, value); }
        }

        public bool IsBandwidthMeasurementActive
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { DownloadConfigurationAdapter_SetIsBandwidthMeasurementActive(self, value); }
        }

        public double BandwidthThreasholdInKBs
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { DownloadConfigurationAdapter_SetBandwidthThreasholdInKBs(self, value); }
        }
    }
}
