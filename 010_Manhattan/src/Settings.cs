using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Security;

namespace Manhattan {
    /// <summary>
    /// Manhattan settings object (generated)
    /// </summary>
    public class Settings : IDisposable, INativeReference {

        #region constants

        //  P/Invoke entry points
        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_Destruct", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport("manhattan_2", EntryPoint = "SettingsAdapter_Destruct")]
#endif
        private static extern void SettingsAdapter_Destruct(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
        [DllImport (@"__Internal", EntryPoint="SettingsAdapter_Construct_", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_Construct_")]
#endif
        private static extern System.IntPtr SettingsAdapter_Construct_();

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetThreadPoolConfiguration", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetThreadPoolConfiguration")]
#endif
        private static extern void SettingsAdapter_SetThreadPoolConfiguration(System.IntPtr self, System.IntPtr i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetThreadPoolConfiguration", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetThreadPoolConfiguration")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetThreadPoolConfiguration(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetDownloadConfiguration", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetDownloadConfiguration")]
#endif
        private static extern void SettingsAdapter_SetDownloadConfiguration(System.IntPtr self, System.IntPtr i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetDownloadConfiguration", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetDownloadConfiguration")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetDownloadConfiguration(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetDecompressionConfiguration", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetDecompressionConfiguration")]
#endif
        private static extern void SettingsAdapter_SetDecompressionConfiguration(System.IntPtr self, System.IntPtr i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetDecompressionConfiguration", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetDecompressionConfiguration")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetDecompressionConfiguration(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetPrefix", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetPrefix")]
#endif
        private static extern void SettingsAdapter_SetPrefix(System.IntPtr self, ManhattanPrefix i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetPrefix", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetPrefix")]
#endif
        private static extern ManhattanPrefix SettingsAdapter_GetPrefix(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetInstallationFolder", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetInstallationFolder")]
#endif
        private static extern void SettingsAdapter_SetInstallationFolder(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetInstallationFolder", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetInstallationFolder")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetInstallationFolder(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetTempFolder", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetTempFolder")]
#endif
        private static extern void SettingsAdapter_SetTempFolder(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetTempFolder", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetTempFolder")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetTempFolder(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetPlatform", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetPlatform")]
#endif
        private static extern void SettingsAdapter_SetPlatform(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetPlatform", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetPlatform")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetPlatform(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetGameVersion", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetGameVersion")]
#endif
        private static extern void SettingsAdapter_SetGameVersion(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetGameVersion", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetGameVersion")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetGameVersion(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetProfile", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetProfile")]
#endif
        private static extern void SettingsAdapter_SetProfile(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetProfile", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetProfile")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetProfile(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetQAUsersEnableFile", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetQAUsersEnableFile")]
#endif
        private static extern void SettingsAdapter_SetQAUsersEnableFile(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetQAUsersEnableFile", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetQAUsersEnableFile")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetQAUsersEnableFile(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetClientId", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetClientId")]
#endif
        private static extern void SettingsAdapter_SetClientId(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetClientId", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetClientId")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetClientId(System.IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
        [DllImport(@"__Internal", EntryPoint = "SettingsAdapter_SetDeviceIdentifiers", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport("manhattan_2", EntryPoint = "SettingsAdapter_SetDeviceIdentifiers")]
#endif
        private static extern void SettingsAdapter_SetDeviceIdentifiers( System.IntPtr self, [In] string[] i_deviceIdentifiers_items, int i_deviceIdentifiers_size );

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetDeviceIdentifiers", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetDeviceIdentifiers")]
#endif
        private static extern void SettingsAdapter_GetDeviceIdentifiers(System.IntPtr self, ref System.IntPtr arrayItems, ref Int32 size);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetDeviceIdentifiers_DeleteMemory", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetDeviceIdentifiers_DeleteMemory")]
#endif
        private static extern void SettingsAdapter_GetDeviceIdentifiers_DeleteMemory(System.IntPtr arrayItems);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_SetPandoraUrl", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_SetPandoraUrl")]
#endif
        private static extern void SettingsAdapter_SetPandoraUrl(System.IntPtr self, string i_value);

        [MethodImpl(MethodImplOptions.NoInlining)]
#if UNITY_IOS
		[DllImport (@"__Internal", EntryPoint="SettingsAdapter_GetPandoraUrl", CallingConvention = CallingConvention.Cdecl)]
#else
        [DllImport ("manhattan_2", EntryPoint="SettingsAdapter_GetPandoraUrl")]
#endif
        private static extern System.IntPtr SettingsAdapter_GetPandoraUrl(System.IntPtr self);

        #endregion
        #region fields

        //  handle to native object
        [DoNotSerialize]
        private IntPtr self;

        //  automatic native destroy
        private Action destroyNative = null;

        //  controls when Dispose needing to be called
        private bool disposed = false;

        //  native reference
        [DoNotSerialize]
        IntPtr INativeReference.Self {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.self;
            }
        }

        //  called just before deletion
        protected event Action Disposing;

        #endregion

        #region methods

        //  constructor for type cast creation
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Settings(System.IntPtr _self) {
			self = _self;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(System.IntPtr _self) {
			self = _self;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle() {
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() {
            if (!disposed && destroyNative != null) {
                disposed = true;
                destroyNative();
                destroyNative = null;
                self = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        //  release managed resources
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
        }

        //  override this to release more resources
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) {
            //  override
        }

        //  called once from constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative() {
            self = SettingsAdapter_Construct_();
            destroyNative = () => SettingsAdapter_Destruct(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Settings() {
            ConstructNative();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDeviceIdentifiers(string[] i_deviceIdentifiers) {
            var selfRef = (INativeReference)this;

            SettingsAdapter_SetDeviceIdentifiers( selfRef.Self, i_deviceIdentifiers, i_deviceIdentifiers.Length );
        }

        #endregion

        #region enums

        public enum ManhattanPrefix {
            First = None,
            None = 0,
            MNHTN,
            Last = MNHTN,
        }

        #endregion
        #region properties

        public ThreadPoolConfiguration ThreadPoolConfiguration {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetThreadPoolConfiguration(selfRef.Self, value == null ? IntPtr.Zero : ((INativeReference) value).Self);

            }

        }

        public DownloadConfiguration DownloadConfiguration {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetDownloadConfiguration(selfRef.Self, value == null ? IntPtr.Zero : ((INativeReference) value).Self);

            }

        }

        public DecompressionConfiguration DecompressionConfiguration {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetDecompressionConfiguration(selfRef.Self, value == null ? IntPtr.Zero : ((INativeReference) value).Self);

            }

        }

        public ManhattanPrefix Prefix {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetPrefix(selfRef.Self, value);

            }

        }

        public string InstallationFolder {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetInstallationFolder(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        public string TempFolder {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetTempFolder(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        public string Platform {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetPlatform(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        public string GameVersion {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetGameVersion(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        public string Profile {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetProfile(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        public string QAUsersEnableFile {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetQAUsersEnableFile(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        public string ClientId {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetClientId(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        public string PandoraUrl {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set {
                var selfRef = (INativeReference) this;

                SettingsAdapter_SetPandoraUrl(selfRef.Self, value == null ? Internal.Marshal.EmptyString : value);

            }

        }

        #endregion

    }
}
