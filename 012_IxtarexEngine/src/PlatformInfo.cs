/*
 * Exposes native platform and device queries to managed code. Every static property or method
 * calls a P/Invoke entry point resolved from "__Internal" on each access, and nothing is cached.
 * String results come back as native char pointers and are copied into new managed strings with
 * Marshal.PtrToStringAnsi, so a zero pointer becomes null. ParsedTalrolinInfo, Operator and
 * CountryCode add managed parsing on top of those strings. An instance holds one native pointer
 * attached by InitSelf. Dispose runs the Disposing handlers, optionally destroys the native object
 * and clears the pointer, all at most once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Collections;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Combines stateless static device queries with per-instance ownership of a native pointer;
    /// only the dispose path and Self touch instance state.
    /// </summary>
    public class PlatformInfo : System.IDisposable, Ixtarex.Engine.INativeReference
    {
        /// <summary>
        /// Native object this instance refers to; it is IntPtr.Zero until InitSelf sets it and
        /// again after CloseHandle clears it.
        /// </summary>
        [TemplateIgnore(true)]
        private System.IntPtr self;

        /// <summary>
        /// Backing delegate for the Disposing event; it stays null until a handler is added, which
        /// is why CloseHandle invokes it with the null-conditional operator.
        /// </summary>
        private System.Action disposingHandlers;

        /// <summary>
        /// When true, CloseHandle passes self to PlatformInfo_Destruct. The field starts false, so
        /// an instance never given to InitSelf destroys nothing; InitSelf's own parameter defaults
        /// to true instead.
        /// </summary>
        private bool autoDestroy = false;

        /// <summary>
        /// Set by the first CloseHandle; every later call returns at once, so handlers run and the
        /// native object is destroyed at most once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Holds four integer insets by value; they are set through the constructor in left, right,
        /// top, bottom order or overwritten one at a time through the setters.
        /// </summary>
        public class SafeAreaInsets
        {
            private int left;

            private int right;

            private int top;

            private int bottom;

            public System.Int32 Left
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    left = value;
                }
            }

            public System.Int32 Right
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    right = value;
                }
            }

            public System.Int32 Top
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    top = value;
                }
            }

            public System.Int32 Bottom
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    bottom = value;
                }
            }

            /// <summary>
            /// Arguments go in left, right, top, bottom order; because all four are Int32, passing
            /// them top-first compiles and silently swaps the sides.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public SafeAreaInsets(System.Int32 left, System.Int32 right, System.Int32 top, System.Int32 bottom)
            {
                this.left = left;
                this.right = right;
                this.top = top;
                this.bottom = bottom;
            }

            /// <summary>
            /// Copies the four fields, so later setter calls on either object do not affect the
            /// other; a null area throws NullReferenceException on the first field read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public SafeAreaInsets(SafeAreaInsets area)
            {
                left = area.left;
                right = area.right;
                top = area.top;
                bottom = area.bottom;
            }
        }

        /// <summary>
        /// Marshaled directly from PlatformInfo_GetCurrentPlatform as its Int32 underlying value,
        /// so each number here must match the native side. 7 and 8 have no member, and a native
        /// value outside this list arrives as an unnamed PlatformType rather than as Unknown.
        /// </summary>
        public enum PlatformType : System.Int32
        {
            Win32 = 0,

            iOS = 1,

            tvOS = 2,

            macOS = 3,

            Android = 4,

            UWP = 5,

            Linux = 6,

            Steam = 9,

            Nx = 10,

            Unknown = 11,
        }

        /// <summary>
        /// Also returned directly as an Int32 from native code. UNDEFINED is 0 and the other
        /// members are the single bits 1, 2, 4 and 8, so renumbering any of them breaks the match
        /// with what native code returns.
        /// </summary>
        public enum Orientation : System.Int32
        {
            UNDEFINED = 0,

            PORTRAIT = 1,

            PORTRAIT_REVERSED = 2,

            LANDSCAPE_RIGHT = 4,

            LANDSCAPE_LEFT = 8,
        }

        /// <summary>
        /// Two UInt64 fields and no references, so the struct is blittable and, as a C# struct,
        /// laid out sequentially by default.
        /// </summary>
        public struct DiskSpaceInfo
        {
            public System.UInt64 Total;

            public System.UInt64 Available;
        }

        /// <summary>
        /// Leaves self at IntPtr.Zero and autoDestroy false; a subclass attaches a native object
        /// afterwards through InitSelf.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlatformInfo()
        {
        }

        /// <summary>
        /// Protected, so only this class and its subclasses can subscribe. Handlers are invoked
        /// once, by the first CloseHandle, while self still holds the native pointer.
        /// </summary>
        protected event System.Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            { disposingHandlers += value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            { disposingHandlers -= value; }
        }

        /// <summary>
        /// Overwrites self without touching any earlier pointer, so call it once and before
        /// Dispose. Leaving the default of true means disposal destroys the native object; pass
        /// false to leave it alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(System.IntPtr _self, System.Boolean autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Explicit implementation, reachable only through an INativeReference-typed reference; it
        /// returns IntPtr.Zero before InitSelf and after disposal.
        /// </summary>
        [TemplateIgnore(true)]
        System.IntPtr Ixtarex.Engine.INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

        /// <summary>
        /// "__Internal" binds to symbols linked into the running executable rather than to a
        /// separate library; Cdecl has to match how the native functions are compiled.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PlatformInfo_Destruct(System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceType();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_PopulateURLParameters_private(System.IntPtr url);

        /// <summary>
        /// U1 marshals the return as a one-byte native bool; without it, the default four-byte BOOL
        /// would be read and the extra bytes could turn false into true.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean PlatformInfo_IsDevelopment();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetAllTalrolinInfo_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetManufacturer_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 PlatformInfo_GetDeviceCores();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single PlatformInfo_GetDeviceCPUFMax();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceGPU_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single PlatformInfo_GetDeviceGPUMaxFreq();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceBuildDevice_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceBuildProduct_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceChipset_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceSoc_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceArchitecture_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceMicroArch_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceUserFolder_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 PlatformInfo_GetGraphicsFeatureLevel();

        /// <summary>
        /// Returns the enum directly, relying on PlatformType's Int32 underlying type matching the
        /// native return type.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern PlatformInfo.PlatformType PlatformInfo_GetCurrentPlatform();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceName();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceModel_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetFirmware_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.UInt64 PlatformInfo_GetPhysicalMemory();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.UInt64 PlatformInfo_GetVirtualMemory();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 PlatformInfo_GetScreenPixelWidth();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 PlatformInfo_GetScreenPixelHeight();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single PlatformInfo_GetScreenScale();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern PlatformInfo.Orientation PlatformInfo_GetCurrentOrientation();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetDeviceRegion();

        /// <summary>
        /// The flag crosses to native code as a single byte, matching the U1 returns elsewhere in
        /// this class.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PlatformInfo_KeepScreenOn([MarshalAs(UnmanagedType.U1)] System.Boolean keepScreenOn);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PlatformInfo_SetRenderScaleFactor(System.Single ScaleFactor);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean PlatformInfo_GetSafeAreaInsets_private(System.IntPtr result);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetMacAddress_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetIdfa_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetIdfv_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean PlatformInfo_GetIdfaOptout();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetHDIDFV();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetSerial();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetAndroidID();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetAndroidMainActivity();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr PlatformInfo_GetAndroidJavaVM();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single PlatformInfo_GetScreenInchWidth();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single PlatformInfo_GetScreenInchHeight();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single PlatformInfo_GetDeviceWidth();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single PlatformInfo_GetDeviceHeight();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 PlatformInfo_GetDensityDpi();

        /// <summary>
        /// Protected twin of AllTalrolinInfo: it makes the same native call and the same
        /// conversion, so both return equal, separately allocated strings.
        /// </summary>
        protected static System.String AllTalrolinInfo_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Copies native characters up to the first zero byte into a new managed string; a
                // zero pointer from native code gives null.
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetAllTalrolinInfo_private());
            }
        }

        /// <summary>
        /// Each read calls native code again and allocates a new string, so store the value in a
        /// local if it is read repeatedly.
        /// </summary>
        public static System.String DeviceModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceModel_private());
            }
        }

        public static System.String MacAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetMacAddress_private());
            }
        }

        public static System.String Idfv
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetIdfv_private());
            }
        }

        public static System.String Idfa
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetIdfa_private());
            }
        }

        protected static System.String Manufacturer_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetManufacturer_private());
            }
        }

        /// <summary>
        /// Value-type results are returned as they are, with no null case; what a platform reports
        /// when it lacks the figure is decided in native code.
        /// </summary>
        public static System.Int32 DeviceCores
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetDeviceCores();
            }
        }

        public static System.Single DeviceCPUFMax
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetDeviceCPUFMax();
            }
        }

        protected static System.String DeviceGPU_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceGPU_private());
            }
        }

        public static System.Single DeviceGPUMaxFreq
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetDeviceGPUMaxFreq();
            }
        }

        protected static System.String DeviceBuildDevice_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceBuildDevice_private());
            }
        }

        protected static System.String DeviceBuildProduct_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceBuildProduct_private());
            }
        }

        protected static System.String DeviceChipset_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceChipset_private());
            }
        }

        protected static System.String DeviceSoc_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceSoc_private());
            }
        }

        protected static System.String DeviceArchitecture_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceArchitecture_private());
            }
        }

        protected static System.String DeviceMicroArch_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceMicroArch_private());
            }
        }

        protected static System.String DeviceUserFolder_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceUserFolder_private());
            }
        }

        public static System.Int32 GraphicsFeatureLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetGraphicsFeatureLevel();
            }
        }

        public static PlatformInfo.PlatformType CurrentPlatform
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetCurrentPlatform();
            }
        }

        public static System.String DeviceName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceName());
            }
        }

        protected static System.String DeviceModel_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceModel_private());
            }
        }

        protected static System.String Firmware_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetFirmware_private());
            }
        }

        public static System.UInt64 PhysicalMemory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetPhysicalMemory();
            }
        }

        public static System.UInt64 VirtualMemory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetVirtualMemory();
            }
        }

        public static System.Int32 ScreenPixelWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetScreenPixelWidth();
            }
        }

        public static System.Int32 ScreenPixelHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetScreenPixelHeight();
            }
        }

        public static System.Single ScreenScale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetScreenScale();
            }
        }

        /// <summary>
        /// Nothing is cached, so two reads can differ if the device rotates between them.
        /// </summary>
        public static PlatformInfo.Orientation CurrentOrientation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetCurrentOrientation();
            }
        }

        /// <summary>
        /// Input to CountryCode; a null or empty result here makes CountryCode return null.
        /// </summary>
        public static System.String DeviceRegion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceRegion());
            }
        }

        protected static System.String MacAddress_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetMacAddress_private());
            }
        }

        protected static System.String Idfa_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetIdfa_private());
            }
        }

        protected static System.String Idfv_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetIdfv_private());
            }
        }

        /// <summary>
        /// One-byte bool return, as with the other U1-marshaled queries.
        /// </summary>
        public static System.Boolean IdfaOptout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetIdfaOptout();
            }
        }

        /// <summary>
        /// Returned as a bare pointer, with no wrapper or lifetime tracking in this class; check it
        /// against IntPtr.Zero before use.
        /// </summary>
        public static System.IntPtr AndroidMainActivity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetAndroidMainActivity();
            }
        }

        public static System.IntPtr AndroidJavaVM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetAndroidJavaVM();
            }
        }

        public static System.Single ScreenInchWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetScreenInchWidth();
            }
        }

        public static System.Single ScreenInchHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetScreenInchHeight();
            }
        }

        public static System.Single DeviceWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetDeviceWidth();
            }
        }

        public static System.Single DeviceHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetDeviceHeight();
            }
        }

        public static System.Int32 DensityDpi
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PlatformInfo_GetDensityDpi();
            }
        }

        /// <summary>
        /// Source string for ParsedTalrolinInfo and, through it, Operator; each read of those
        /// properties triggers this native call again.
        /// </summary>
        public static System.String AllTalrolinInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetAllTalrolinInfo_private());
            }
        }

        /// <summary>
        /// AllTalrolinInfo read as URL parameters: key=value pairs joined by '&amp;'; empty when the
        /// platform gives none.
        /// </summary>
        public static System.Collections.Generic.Dictionary<System.String, System.String> ParsedTalrolinInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new dictionary is built on every read. It uses the default ordinal,
                // case-sensitive comparer, so "Operator" and "operator" are different keys.
                var parsed = new System.Collections.Generic.Dictionary<System.String, System.String>();
                // A null result becomes "", so the loop never runs and an empty dictionary is
                // returned. RemoveEmptyEntries drops the empty piece between "a=1&&b=2" and the
                // one after a trailing '&'.
                foreach (var pair in (AllTalrolinInfo ?? "").Split('&', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // Only the first '=' splits a pair: "k=a=b" gives key "k" and value "a=b".
                    int equals = pair.IndexOf('=');
                    // Keys and values are both percent-decoded. A pair with no '=' maps to "", and
                    // a repeated key keeps its last value. For "a=1&b=x%20y&c" the result is
                    // a→"1", b→"x y", c→"". UnescapeDataString leaves '+' as '+' and leaves a
                    // malformed escape such as "%zz" as written.
                    parsed[System.Uri.UnescapeDataString(equals < 0 ? pair : pair.Substring(0, equals))] = equals < 0 ? "" : System.Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
                return parsed;
            }
        }

        /// <summary>
        /// The country of the platform's region ("GB" for the region "en_GB" or "GB"), upper case;
        /// null when the platform gives no region.
        /// </summary>
        public static System.String CountryCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // One native call, reused for both the emptiness test and the substring.
                string region = DeviceRegion;
                // LastIndexOfAny gives -1 when there is no separator, so +1 starts at 0 and the
                // whole value is kept. "GB" gives "GB"; "en_GB" finds index 2 and gives "GB";
                // "zh-Hant-TW" gives "TW". A trailing separator, as in "en_", yields "" rather
                // than null.
                return string.IsNullOrEmpty(region) ? null : region.Substring(region.LastIndexOfAny(new[] { '_', '-' }) + 1).ToUpperInvariant();
            }
        }

        /// <summary>
        /// Same native call and conversion as Firmware_private.
        /// </summary>
        public static System.String Firmware
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetFirmware_private());
            }
        }

        public static System.String Manufacturer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetManufacturer_private());
            }
        }

        public static System.String DeviceGPU
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceGPU_private());
            }
        }

        public static System.String DeviceBuildDevice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceBuildDevice_private());
            }
        }

        public static System.String DeviceBuildProduct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceBuildProduct_private());
            }
        }

        public static System.String DeviceChipset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceChipset_private());
            }
        }

        public static System.String DeviceSoc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceSoc_private());
            }
        }

        public static System.String DeviceArchitecture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceArchitecture_private());
            }
        }

        public static System.String DeviceMicroArch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceMicroArch_private());
            }
        }

        public static System.String DeviceUserFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PlatformInfo_GetDeviceUserFolder_private());
            }
        }

        /// <summary>
        /// The network operator that the platform's information names ("operator"); null when it
        /// names none.
        /// </summary>
        public static System.String Operator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                string networkOperator;
                // Parses the whole info string on every read. The lookup is case-sensitive, and a
                // present "operator" entry written without '=' returns "" rather than null.
                return ParsedTalrolinInfo.TryGetValue("operator", out networkOperator) ? networkOperator : null;
            }
        }

        /// <summary>
        /// Explicit IDisposable member that forwards to the public Dispose, so using blocks and
        /// direct calls take the same path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void System.IDisposable.Dispose()
        {
            Dispose();
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PlatformInfo_Exit();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PlatformInfo_Minimize();

        /// <summary>
        /// Both strings cross as raw pointers; the StartProcess wrapper converts them beforehand
        /// and frees them afterwards.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PlatformInfo_StartProcess(System.IntPtr command, System.IntPtr workDir, [MarshalAs(UnmanagedType.U1)] System.Boolean inheritHandles);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The second and later calls return here, so handlers and Destruct are not repeated.
            if (disposed)
                return;
            // Handlers run before the flag flips and before self is cleared, so they can still use
            // the native object.
            disposingHandlers?.Invoke();
            // Set before Destruct, so the instance already counts as disposed if the native call
            // throws, and a retry does not reach Destruct again.
            disposed = true;
            // Destroys only when the instance was told to by InitSelf and actually holds a
            // pointer; with autoDestroy false, the native object is left alive.
            if (autoDestroy && self != IntPtr.Zero)
                PlatformInfo_Destruct(self);
            // Cleared in either case, so Self reads IntPtr.Zero from here on.
            self = IntPtr.Zero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // true marks an explicit call, although the Dispose2 shown does the same work for
            // either value.
            Dispose2(true);
            // Tells the garbage collector that finalization is no longer needed for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual hook for subclasses; an override that does not call base.Dispose2 leaves the
        /// Disposing handlers uninvoked and the native object undestroyed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(System.Boolean disposing)
        {
            CloseHandle();
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean PlatformInfo_IsDeviceSupportASTC();

        /// <summary>
        /// Forwards the flag unchanged to the native call, which receives it as a single byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void KeepScreenOn([MarshalAs(UnmanagedType.U1)] System.Boolean keepScreenOn)
        {
            PlatformInfo_KeepScreenOn(keepScreenOn);
        }

        /// <summary>
        /// Forwards the factor unchanged, with no range check, so any value, including zero or a
        /// negative one, reaches native code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRenderScaleFactor(System.Single ScaleFactor)
        {
            PlatformInfo_SetRenderScaleFactor(ScaleFactor);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PlatformInfo_GetDiskSpaceInfo_private(System.IntPtr total, System.IntPtr available);

        /// <summary>
        /// Passes both pointers through unchanged; what native code does with them is decided
        /// there, so the memory behind them has to stay valid until the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void GetDiskSpaceInfo_private(System.IntPtr total, System.IntPtr available)
        {
            PlatformInfo_GetDiskSpaceInfo_private(total, available);
        }

        /// <summary>
        /// Takes three raw pointers and returns a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean PlatformInfo_GetDiskSpaceByPath_private(System.IntPtr total, System.IntPtr available, System.IntPtr path);

        /// <summary>
        /// Managed entry point for PlatformInfo_StartProcess: it converts both strings to native
        /// pointers, makes the call and frees the pointers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartProcess(System.String command, System.String workDir, [MarshalAs(UnmanagedType.U1)] System.Boolean inheritHandles)
        {
            System.IntPtr commandPtr = Utils.PointerHelper.PointerFromString(command);
            System.IntPtr workDirPtr = Utils.PointerHelper.PointerFromString(workDir);
            // The converted pointers exist only for the duration of the native call, so native
            // code must not keep them after it returns.
            try
            {
                PlatformInfo_StartProcess(commandPtr, workDirPtr, inheritHandles);
            }
            finally
            {
                // Runs whether the native call returns or throws, so each converted string is
                // released exactly once.
                Utils.PointerHelper.Free(commandPtr);
                Utils.PointerHelper.Free(workDirPtr);
            }
        }

        /// <summary>
        /// Calls straight into native code; instances still holding native pointers are not
        /// disposed first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Exit()
        {
            PlatformInfo_Exit();
        }

        /// <summary>
        /// Forwards directly to native code; no state in this class changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Minimize()
        {
            PlatformInfo_Minimize();
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int64 PlatformInfo_GetTimeMS();
    
        /// <summary>
        /// Whether this is a development build of the program.
        /// </summary>
        public static System.Boolean IsDevelopment
        {
            // Makes a native check on every read, with the one-byte bool return marshaling
            // declared on PlatformInfo_IsDevelopment.
            get
            {
                return PlatformInfo_IsDevelopment();
            }
        }
}
}
