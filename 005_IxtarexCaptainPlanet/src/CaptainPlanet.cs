/*
 * Binds a native online-services library to the managed engine. The native entry points are
 * declared with DllImport, and the constructor creates one native object that every instance call
 * addresses through the self pointer. Wrappers copy strings into UTF-8 buffers and free them after
 * each call. Native notifications arrive through static callbacks that forward to events on the
 * static Instance, and some of those events complete tasks for Gaia startup and compliancy checks.
 * As an engine system, OnCreate runs Init, OnUpdate pumps the native library only while
 * initialized, and OnDestroy runs Kill. CRM game config feeds typed options and per-database
 * changers, while a Hestia storage decides whether a stashed config can be applied.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Ixtarex.Templates;
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Util;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Linq;
using Newtonsoft.Json;

namespace Ixtarex.CaptainPlanet
{
    [DependsOf(typeof(PerformanceOptionSystem))]
    public partial class CaptainPlanet :IDisposable, INativeReference, ISystem, IPerformanceOptionProvider
    {
        /// <summary>
        /// Pointer to the native object returned by CaptainPlanet_Construct, passed as the first
        /// argument of every instance extern. It is IntPtr.Zero until InitSelf runs, and it goes
        /// back to zero once CloseHandle destroys the native object.
        /// </summary>
        [TemplateIgnore]
        private IntPtr self;
        /// <summary>
        /// Handlers added through the Disposing event. CloseHandle runs them before the native
        /// object is destroyed, while self is still valid.
        /// </summary>
        private Action disposing;
        /// <summary>
        /// Whether CloseHandle destroys the native object. When false, CloseHandle leaves both the
        /// native object and the self pointer as they are.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set by the first CloseHandle, so every later Dispose call returns at once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Backing fields of the events declared further down. The static native callbacks reach
        /// these fields through Instance, so a notification fires only on the current Instance and
        /// is dropped when nothing is subscribed.
        /// </summary>
        private Action<ConnectionStatus, string> onGaiaInitializedActions;
        private Action<string> onGaiaFastInitializedAction;
        private Action<string> onUserAliasAvailableAction;
        private Action<int> onUnreadNewsChangedAction;
        private Action<OfflineStoreData> onOfflineStoreLoadedAction;
        private Action<int, bool> onCompliancyCheckedAction;
        private Action onDidomiReadyAction;
        private Action<InformationTrackingStatus> onATTrackingStatusChangedAction;
        private Action<string> onRedirectFromPopupAction;
        private Action<JObject> onHestiaDispatchedAction;
        private Action<int> onIGBErrCodeChangedAction;
        private EventHandler canApplyStashedHestiaConfigChanged;
        private Action<string> onAutomationEventAction;
        private Action onGameCenterLoginAction;
        /// <summary>
        /// Completed by the first compliancy callback after InitCompliancy, and exposed as
        /// CompliancyInited. Handlers use TrySet, so results after the first are ignored.
        /// </summary>
        private TaskCompletionSource<bool> compliancyInitedSource;
        /// <summary>
        /// Completed on the first Gaia initialized report, with true only for
        /// ConnectionStatus.Success. Later reports, such as those after ReInitGaia, leave it
        /// unchanged.
        /// </summary>
        private TaskCompletionSource<bool> gaiaInitializedSource;
        /// <summary>
        /// Completed with true by the first Game Center login callback; later logins leave it
        /// unchanged.
        /// </summary>
        private TaskCompletionSource<bool> gameCenterLogin;
        /// <summary>
        /// True between Init and Kill. It is written only through the IsInitialized setter, so
        /// CanApplyStashedHestiaConfig is recomputed on every change.
        /// </summary>
        private bool isInitialized;
        private InputManager.InputHook inputHook;
        private bool canApplyStashedHestiaConfig;
        /// <summary>
        /// Maps an option name to its value. FillGameOptionsDict rebuilds it each time
        /// CrmGameConfig is set, and the engine reads it as this provider's performance options.
        /// </summary>
        private Dictionary<string, object> gameOptionsDict;
        /// <summary>
        /// The current storage. It is assigned only through the HestiaStorage setter, which moves
        /// the StashChanged subscription and disposes the previous storage.
        /// </summary>
        private HestiaStorage hestiaStorage;
        /// <summary>
        /// These fields hold the delegates handed to native code, so the managed delegates stay
        /// referenced while this object lives. Otherwise the garbage collector could reclaim a
        /// delegate whose function pointer native code still holds.
        /// </summary>
        private GaiaRequestAdapterCallback GaiaRequestAdapterCallbackDelegate;
        private GaiaInitializedCallback GaiaInitializedCallbackDelegate;
        private GaiaFastInitializedCallback GaiaFastInitializedCallbackDelegate;
        private UserAliasAvailableCallback UserAliasAvailableCallbackDelegate;
        private IGB_UnreadNewsChangedCallback IGB_UnreadNewsChangedCallbackDelegate;
        private CompliancyCallback CompliancyFinishedCallbackDelegate;
        private DidomiCallback DidomiSDKReadyCallbackDelegate;
        private ATTrackingCallback ATTrackingCallbackDelegate;
        private RedirectFromPopupCallback RedirectFromPopupCallbackDelegate;
        private IGB_ErrCodeChangedCallback IGB_ErrCodeCallbackDelegate;
        private AutomationEventCallback AutomationEventCallbackDelegate;
        private GameCenterLoginCallback GameCenterLoginCallbackDelegate;
        /// <summary>
        /// The last value given to CrmGameConfig; null means no game config, and HasGameConfig
        /// reports false.
        /// </summary>
        private JObject crmGameConfig;
        /// <summary>
        /// Maps a database name to its changer, rebuilt by RefreshDatabases from the top-level
        /// objects of crmGameConfig.
        /// </summary>
        private Dictionary<string, CRMDatabaseChanger> changers;

        /// <summary>
        /// Callback signatures used across the native boundary. Each bool is marshalled as one byte
        /// (UnmanagedType.I1) rather than the default four-byte form, so it must match a one-byte
        /// bool on the native side.
        /// </summary>
        public delegate void SaveLoadCloudCallbackFunc([MarshalAs(UnmanagedType.I1)]bool status, string strFilename, string strData);
        public delegate void CloudQuotaExceededCallbackFunc([MarshalAs(UnmanagedType.I1)]bool isFull);
        public delegate void AudioInterruptionCallbackFunc([MarshalAs(UnmanagedType.I1)] bool isBegan, [MarshalAs(UnmanagedType.I1)] bool shouldResume);
        public delegate void OnApplicationBecomeActiveCallback();
        public delegate void AASplashScreenCompletedCallback();
        public delegate void ATTrackingCallback(InformationTrackingStatus status);
        public delegate void AutomationEventCallback(string parameters);
        public delegate void CompliancyCallback(int errorCode, [MarshalAs(UnmanagedType.I1)] bool isAgeGateNeeded);
        public delegate void DidomiCallback();
        public delegate void GaiaFastInitializedCallback(string federationUrl);
        public delegate void GaiaInitializedCallback(ConnectionStatus configStatus, string banMessage);
        public delegate void GaiaRequestAdapterCallback(IntPtr requestHandle, int responseCode, string responseStr);
        public delegate void GameCenterLoginCallback();
        public delegate void IGB_ErrCodeChangedCallback(int errCode);
        public delegate void IGB_ExitCallback();
        public delegate void IGB_UnreadNewsChangedCallback(int unreadNewsNumber);
        public delegate void RedirectFromPopupCallback(string action);
        public delegate void UserAliasAvailableCallback(string alias);
        
        /// <summary>
        /// Explicit implementation: outside this class, the native pointer is reachable only
        /// through INativeReference.
        /// </summary>
        [TemplateIgnore]
        IntPtr INativeReference.Self { get => self; }

        /// <summary>
        /// Lets subclasses run cleanup from CloseHandle just before the native object is destroyed.
        /// </summary>
        protected event Action Disposing
        {
            add { disposing += value; }
            remove { disposing -= value; }
        }

        #region Initialization
        /// <summary>
        /// Entry points imported from "__Internal" are looked up among the symbols linked into the
        /// program itself. Each set...Callback extern below registers one managed callback with the
        /// native object.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_Destruct(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setGaiaRequestAdapterCallback(IntPtr self,
            GaiaRequestAdapterCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setGaiaInitializedCallback(IntPtr self, 
            GaiaInitializedCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setGaiaFastInitializedCallback(IntPtr self, 
            GaiaFastInitializedCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setUserAliasAvailableCallback(IntPtr self, 
            UserAliasAvailableCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setUnreadNewsChangedCallback(IntPtr self, 
            IGB_UnreadNewsChangedCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setCompliancyCallback(IntPtr self, 
            CompliancyCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setDidomiSDKReadyCallback(IntPtr self, 
            DidomiCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setATTrackingCallback(IntPtr self, 
            ATTrackingCallback status);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setRedirectFromPopupCallback(IntPtr self, 
            RedirectFromPopupCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setIGBExitCallback(IntPtr self, 
            IGB_ExitCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setIGBOnErrorCallback(IntPtr self, 
            IGB_ErrCodeChangedCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setAutomationEventCallback(IntPtr self, 
            AutomationEventCallback callback);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_setGameCenterLoginCallback(IntPtr self, 
            GameCenterLoginCallback callback);

        /// <summary>
        /// Adopts a native pointer only when none is held yet, so a second call keeps the first
        /// object. autoDestroy, however, is overwritten on every call. ConstructNative calls this
        /// with the result of CaptainPlanet_Construct.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            if (self == IntPtr.Zero)
                self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Runs at most once. It raises disposing while self is still valid, marks the object
        /// disposed, and then destroys the native object only when a pointer is held and
        /// autoDestroy is set. Example: after InitSelf(p, false), CloseHandle leaves the native
        /// object at p alive, and self still holds p.
        /// </summary>
        private void CloseHandle()
        {
            if (disposed)
                return;
            disposing?.Invoke();
            disposed = true;
            if (self != IntPtr.Zero && autoDestroy)
            {
                CaptainPlanet_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Both the explicit and the public Dispose end in Dispose(bool), which subclasses may
        /// override; the base version goes to CloseHandle whatever the flag.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            CloseHandle();
        }

        /// <summary>
        /// Stores the delegate in its field before registering it, so the reference outlives this
        /// call. Calling again replaces the stored field. The other setters below follow the same
        /// pattern, each with its own field.
        /// </summary>
        public void setGaiaRequestAdapterCallback(GaiaRequestAdapterCallback callback)
        {
            GaiaRequestAdapterCallbackDelegate = callback;
            CaptainPlanet_setGaiaRequestAdapterCallback(self, GaiaRequestAdapterCallbackDelegate);
        }

        public void setGaiaInitializedCallback(GaiaInitializedCallback callback)
        {
            GaiaInitializedCallbackDelegate = callback;
            CaptainPlanet_setGaiaInitializedCallback(self, GaiaInitializedCallbackDelegate);
        }

        public void setGaiaFastInitializedCallback(GaiaFastInitializedCallback callback)
        {
            GaiaFastInitializedCallbackDelegate = callback;
            CaptainPlanet_setGaiaFastInitializedCallback(self, GaiaFastInitializedCallbackDelegate);
        }

        public void setUserAliasAvailableCallback(UserAliasAvailableCallback callback)
        {
            UserAliasAvailableCallbackDelegate = callback;
            CaptainPlanet_setUserAliasAvailableCallback(self, UserAliasAvailableCallbackDelegate);
        }

        public void setUnreadNewsChangedCallback(IGB_UnreadNewsChangedCallback callback)
        {
            IGB_UnreadNewsChangedCallbackDelegate = callback;
            CaptainPlanet_setUnreadNewsChangedCallback(self, IGB_UnreadNewsChangedCallbackDelegate);
        }

        public void setCompliancyCallback(CompliancyCallback callback)
        {
            CompliancyFinishedCallbackDelegate = callback;
            CaptainPlanet_setCompliancyCallback(self, CompliancyFinishedCallbackDelegate);
        }

        public void setDidomiSDKReadyCallback(DidomiCallback callback)
        {
            DidomiSDKReadyCallbackDelegate = callback;
            CaptainPlanet_setDidomiSDKReadyCallback(self, DidomiSDKReadyCallbackDelegate);
        }

        public void setATTrackingCallback(ATTrackingCallback status)
        {
            ATTrackingCallbackDelegate = status;
            CaptainPlanet_setATTrackingCallback(self, ATTrackingCallbackDelegate);
        }

        public void setRedirectFromPopupCallback(RedirectFromPopupCallback callback)
        {
            RedirectFromPopupCallbackDelegate = callback;
            CaptainPlanet_setRedirectFromPopupCallback(self, RedirectFromPopupCallbackDelegate);
        }

        public void setIGBExitCallback(IGB_ExitCallback callback)
        {
            CaptainPlanet_setIGBExitCallback(self, callback);
        }

        public void setIGBOnErrorCallback(IGB_ErrCodeChangedCallback callback)
        {
            IGB_ErrCodeCallbackDelegate = callback;
            CaptainPlanet_setIGBOnErrorCallback(self, IGB_ErrCodeCallbackDelegate);
        }

        public void setAutomationEventCallback(AutomationEventCallback callback)
        {
            AutomationEventCallbackDelegate = callback;
            CaptainPlanet_setAutomationEventCallback(self, AutomationEventCallbackDelegate);
        }

        public void setGameCenterLoginCallback(GameCenterLoginCallback callback)
        {
            GameCenterLoginCallbackDelegate = callback;
            CaptainPlanet_setGameCenterLoginCallback(self, GameCenterLoginCallbackDelegate);
        }

        #endregion
        
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Construct();

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnCreate_private(IntPtr self, IntPtr clientID, IntPtr PID,
            IntPtr ggi_str, int ggi, IntPtr version, IntPtr igpCode, IntPtr GO2_initialJson, IntPtr GLOTv3_dataPath, IntPtr eventsJson, long eventsJsondataSize);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnDestroy_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Init_Gaia_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Init_GLOTv3_private(IntPtr self, IntPtr eventsJson, long eventsJsondataSize);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Init_IAP_private(IntPtr self, IntPtr win32_fakeBillingFilename, IntPtr iOS_bundleID);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Init_PopUps_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Init_PopUps_private0(IntPtr self, Insets safeAreaInsets);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Init_CRM_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Init_InGameBrowser_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InitCompliancy_private(IntPtr self, IntPtr dataJson);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_RegisterCompliancy_private(IntPtr self, int age, Gender gender);
        
        /** iOS things */
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_IsCMPSupported_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_Init_CMP_private(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool isEnabled);
        /** end of iOS */
        
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnUpdate_private(IntPtr self, double deltaT);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_OnBackPressed_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_IsPopUpShowing_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnWillResignActive_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnBecameActive_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnPause_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnResume_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnSetDeviceResolution_private(IntPtr self, float w, float h);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_DispatchHestiaConfig_private(IntPtr self, IntPtr hestiaConfig);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnLanguageChanged_private(IntPtr self, IntPtr languageCode);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_LaunchIGP_private(IntPtr self, int languageIndex);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_IsInFreemiumIGP_private(IntPtr self);

        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_GetPlatformDownloadDirectory_private(IntPtr self);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_RequestTrackingAuthorization_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_TrackingAuthorizationNeeded_private(IntPtr self);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_SetGender(IntPtr self, Gender gender);

        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_GameCenter_GetUID_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_GameCenter_GetPassword_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_GameCenter_IsUnderage(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_ShowGameCenterAccessPoint(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool show);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_ChangeAccessPointLoc(IntPtr self, int loc);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_GameCenter_Login(IntPtr self);

        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Platform_IsNetworkAvailable_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Platform_IsWifiAvailable_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Platform_GetCountryCode_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Platform_GetLanguage_private(IntPtr self);

        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Platform_GetGeolocation_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_ShareFile_private(IntPtr self, IntPtr filePath, IntPtr title, IntPtr message, IntPtr description);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Platform_GetHDIDFV_private(IntPtr self);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_LogMessage_private(IntPtr self, IntPtr message);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_Gaia_SetAccessTokenScope(IntPtr self, IntPtr scope);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetPandoraURL_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetFederationURL_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetTrackingEtsURL_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetAnonymousCredential_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetAnonymousPassword_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetAccessToken_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetFedId_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetShiftedAlias_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetGDID_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Gaia_GetDataCenter_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Gaia_IsInitializing(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Gaia_IsInitialized(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_Gaia_ResetSavedDataCenter(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_Gaia_SetSavedDataCenter(IntPtr self, IntPtr dataCenter);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_Gaia_ResetDeviceGLUID();

        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_CRM_TriggerPointcut(IntPtr self, IntPtr location, IntPtr dataJson);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_SetCRMOnlineStatus(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool connected);


        [DllImport("__Internal")]
        private static extern int CaptainPlanet_GameOptions2_GetInt(IntPtr self, IntPtr name);
        [DllImport("__Internal")]
        private static extern float CaptainPlanet_GameOptions2_GetFloat(IntPtr self, IntPtr name);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_GameOptions2_GetBool(IntPtr self, IntPtr name);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_GameOptions2_GetString(IntPtr self, IntPtr name);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InGameBrowser_RefreshUnreadNewsNumber(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InGameBrowser_ShowCustomerCare(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InGameBrowser_ShowCustomerCareWithBANType(IntPtr self, BanType banType);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InGameBrowser_OpenPage(IntPtr self, IGB_Page page);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InGameBrowser_OpenURL(IntPtr self, IntPtr url);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_InGameBrowser_IsDisplayed(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InGameBrowser_Close(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_InGameBrowser_Update(IntPtr self);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnlineFramework_SendConnectivityEvent(IntPtr self, OF_ConnectivityType type, OF_ConnectivityStatus status, IntPtr details);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_PrivacyPolicy_Remove(IntPtr self);
        [DllImport("__Internal")]
        private static extern int CaptainPlanet_GetCompliancyAge(IntPtr self);
        [DllImport("__Internal")]
        private static extern Gender CaptainPlanet_GetCompliancyGender(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_IsRestrictionPresent(IntPtr self, CompliancyRestriction restriction);

        #region iOS_API
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_RegisterEndPoint_private(IntPtr self, IntPtr devicetoken);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_UnRegisterEndPoint_private(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OpenDeviceNotificationSetting(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_CheckConnectedInternet_private(IntPtr self);
        [DllImport("__Internal")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_CMP_ShouldConsentBeCollected(IntPtr self);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_CMP_GetNoticeText(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_CMP_ShowVendors(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_CMP_SetUserAgreeToAll(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_CMP_SetUserDisagreeToAll(IntPtr self);
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_CMP_ShowPreferences(IntPtr self);
        #endregion

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_TestNativeCrash();
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_EncryptData(IntPtr self, IntPtr dataToEncrypt);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_DecryptData(IntPtr self, IntPtr dataToDecrypt);
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_GetBuildDefines();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Get_LoginJanusStatus(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CaptainPlanet_Get_LoginJanusStatusValue(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CaptainPlanet_Get_ConnectFederation(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt64 CaptainPlanet_Get_ServerTimeStamp(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_IsGameCenterLoginIn(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_ShowRateUsApplePopup(IntPtr self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_RegisterSaveCloudCallback(IntPtr self, SaveLoadCloudCallbackFunc callbackFunc);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_SaveCloudData(IntPtr self, IntPtr filename, IntPtr fileData);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_RegisterLoadCloudCallback(IntPtr self, SaveLoadCloudCallbackFunc callbackFunc);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_LoadCloudData(IntPtr self, IntPtr filename);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_RegisterDeleteCloudCallback(IntPtr self, SaveLoadCloudCallbackFunc callbackFunc);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_DeleteCloudData(IntPtr self, IntPtr filename);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_RegisterUserChangesCallback(IntPtr self, SaveLoadCloudCallbackFunc callbackFunc);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_RegisterCloudQuotaExceededCallback(IntPtr self, CloudQuotaExceededCallbackFunc callbackFunc);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_RegisterHandleAudioIntrruption(IntPtr self, AudioInterruptionCallbackFunc callbackFunc);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_IsOtherAudioPlaying(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_RegisterOnApplicationBecomeActive(IntPtr self, OnApplicationBecomeActiveCallback callbackFunc);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_ShowAppleArcadeSplashScreen(IntPtr self, AASplashScreenCompletedCallback callbackFunc);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_StopAppleArcadeSplashScreen(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool forceSkip);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float CaptainPlanet_GetSaveAreaTop(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float CaptainPlanet_GetSaveAreaBottom(IntPtr self);
        // Graphic Options
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_GO_Init_private(IntPtr self, IntPtr initJson);

        /// <summary>
        /// Creates the native object, then registers the static forwarders for each notification.
        /// It runs from the constructor after Instance is set, so notifications arriving from this
        /// point reach this object. An override must call InitSelf before any setter, because each
        /// setter passes self.
        /// </summary>
        protected virtual void ConstructNative()
        {
            InitSelf(CaptainPlanet_Construct());
            setGaiaRequestAdapterCallback(CompleteGaiaRequest);
            setGaiaInitializedCallback(GaiaInitialized);
            setGaiaFastInitializedCallback(GaiaFastInitialized);
            setUserAliasAvailableCallback(UserAliasAvailable);
            setUnreadNewsChangedCallback(IGB_UnreadNewsChanged);
            setCompliancyCallback(CompliancyFinishedCallback);
            setDidomiSDKReadyCallback(DidomiSDKReadyCallback);
            setATTrackingCallback(ATTracking);
            setRedirectFromPopupCallback(PopUps_RedirectFromPopupCallback);
            setIGBOnErrorCallback(IGB_ErrCodeChanged);
            setAutomationEventCallback(OnAutomationEventCallback);
            setGameCenterLoginCallback(OnGameCenterLoginCallback);
        }

        /// <summary>
        /// Copies the seven strings into one array whose indices follow the extern's argument
        /// order, from 0 (clientID) to 6 (GLOTv3_dataPath); a null string becomes IntPtr.Zero. The
        /// finally block frees every buffer even when the native call throws. eventsJson is passed
        /// through as given, with its size in bytes alongside.
        /// </summary>
        protected void OnCreate_private(string clientID, string PID, string ggi_str, int ggi, string version, string igpCode, string GO2_initialJson, string GLOTv3_dataPath, IntPtr eventsJson, long eventsJsondataSize)
        {
            IntPtr[] strings = { MarshalString(clientID), MarshalString(PID), MarshalString(ggi_str), MarshalString(version),
                MarshalString(igpCode), MarshalString(GO2_initialJson), MarshalString(GLOTv3_dataPath) };
            try
            {
                CaptainPlanet_OnCreate_private(self, strings[0], strings[1], strings[2], ggi, strings[3], strings[4], strings[5], strings[6], eventsJson, eventsJsondataSize);
            }
            finally
            {
                foreach (IntPtr str in strings)
                    Marshal.FreeCoTaskMem(str);
            }
        }

        protected void OnDestroy_private()
        {
            CaptainPlanet_OnDestroy_private(self);
        }

        /// <summary>
        /// Same pattern as the other string wrappers: one UTF-8 buffer, freed in finally once the
        /// native call returns. Native code must copy any text it keeps, because the buffer is gone
        /// after the call.
        /// </summary>
        protected void InitCompliancy_private(string dataJson)
        {
            IntPtr dataJsonPtr = MarshalString(dataJson);
            try
            {
                CaptainPlanet_InitCompliancy_private(self, dataJsonPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(dataJsonPtr);
            }
        }

        protected void RegisterCompliancy_private(int age, Gender gender)
        {
            CaptainPlanet_RegisterCompliancy_private(self, age, gender);
        }

        protected void Init_CMP_private(bool isEnabled)
        {
            CaptainPlanet_Init_CMP_private(self, isEnabled);
        }

        /// <summary>
        /// deltaT is passed unchanged. ISystem.OnUpdate supplies the engine's frame time, while
        /// UpdateTask supplies 0.
        /// </summary>
        protected void OnUpdate_private(double deltaT)
        {
            CaptainPlanet_OnUpdate_private(self, deltaT);
        }

        protected void OnWillResignActive_private()
        {
            CaptainPlanet_OnWillResignActive_private(self);
        }

        protected void OnBecameActive_private()
        {
            CaptainPlanet_OnBecameActive_private(self);
        }

        protected void OnPause_private()
        {
            CaptainPlanet_OnPause_private(self);
        }

        protected void OnResume_private()
        {
            CaptainPlanet_OnResume_private(self);
        }

        protected void OnSetDeviceResolution_private(float w, float h)
        {
            CaptainPlanet_OnSetDeviceResolution_private(self, w, h);
        }

        protected void DispatchHestiaConfig_private(string hestiaConfig)
        {
            IntPtr hestiaConfigPtr = MarshalString(hestiaConfig);
            try
            {
                CaptainPlanet_DispatchHestiaConfig_private(self, hestiaConfigPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(hestiaConfigPtr);
            }
        }

        protected void OnLanguageChanged_private(string languageCode)
        {
            IntPtr languageCodePtr = MarshalString(languageCode);
            try
            {
                CaptainPlanet_OnLanguageChanged_private(self, languageCodePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(languageCodePtr);
            }
        }

        protected void LaunchIGP_private(int languageIndex)
        {
            CaptainPlanet_LaunchIGP_private(self, languageIndex);
        }

        protected void RequestTrackingAuthorization_private()
        {
            CaptainPlanet_RequestTrackingAuthorization_private(self);
        }

        public void SetGender(Gender gender)
        {
            CaptainPlanet_SetGender(self, gender);
        }

        public void ShowGameCenterAccessPoint(bool show)
        {
            CaptainPlanet_ShowGameCenterAccessPoint(self, show);
        }

        public void ChangeAccessPointLoc(int loc)
        {
            CaptainPlanet_ChangeAccessPointLoc(self, loc);
        }

        public void GameCenter_Login()
        {
            CaptainPlanet_GameCenter_Login(self);
        }

        /// <summary>
        /// Takes buffers that are already marshalled; ShareFile allocates them and frees them after
        /// this returns.
        /// </summary>
        protected void ShareFile_private(IntPtr filePath, IntPtr title, IntPtr message, IntPtr description)
        {
            CaptainPlanet_ShareFile_private(self, filePath, title, message, description);
        }

        protected void LogMessage_private(string message)
        {
            IntPtr messagePtr = MarshalString(message);
            try
            {
                CaptainPlanet_LogMessage_private(self, messagePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(messagePtr);
            }
        }

        public void Gaia_SetAccessTokenScope(string scope)
        {
            IntPtr scopePtr = MarshalString(scope);
            try
            {
                CaptainPlanet_Gaia_SetAccessTokenScope(self, scopePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(scopePtr);
            }
        }

        public void Gaia_ResetSavedDataCenter()
        {
            CaptainPlanet_Gaia_ResetSavedDataCenter(self);
        }

        public void Gaia_SetSavedDataCenter(string dataCenter)
        {
            IntPtr dataCenterPtr = MarshalString(dataCenter);
            try
            {
                CaptainPlanet_Gaia_SetSavedDataCenter(self, dataCenterPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(dataCenterPtr);
            }
        }

        /// <summary>
        /// Static and takes no pointer, so it can run without a constructed native object.
        /// </summary>
        public static void Gaia_ResetDeviceGLUID()
        {
            CaptainPlanet_Gaia_ResetDeviceGLUID();
        }

        public void SetCRMOnlineStatus(bool connected)
        {
            CaptainPlanet_SetCRMOnlineStatus(self, connected);
        }

        /// <summary>
        /// The game server answered the time token: the CRM's requests go online.
        /// </summary>
        public void InitNonce(Game.Online.NetworkMessage msg)
        {
            SetCRMOnlineStatus(true);
        }

        /// <summary>
        /// Whether the config fetch of the initialized Gaia is under way: Gaia still initializes.
        /// </summary>
        public bool StartingConfigFetch()
        {
            return CaptainPlanet_Gaia_IsInitializing(self);
        }

        /// <summary>
        /// Whether Gaia's initialization has not finished yet, so the caller waits on.
        /// </summary>
        public bool IsInitializationPaused
        {
            get { return CaptainPlanet_Gaia_IsInitializing(self); }
        }

        /// <summary>
        /// Runs one update of the native libraries, then lets the caller's loop go on.
        /// </summary>
        public async Task UpdateTask()
        {
            // Passes 0 as deltaT instead of a frame time. Task.Yield then makes the method return
            // unfinished, so an awaiting loop resumes on a later turn instead of running
            // synchronously.
            OnUpdate_private(0);
            await Task.Yield();
        }

        /// <summary>
        /// Ends when Gaia has reported its initialization.
        /// </summary>
        public Task ResumingConfigFetch()
        {
            // Returns the same task on every call. It completes only through
            // CaptainPlanet_OnGaiaInitialized, with true only when the first report was Success.
            return gaiaInitializedSource.Task;
        }

        public void InGameBrowser_RefreshUnreadNewsNumber()
        {
            CaptainPlanet_InGameBrowser_RefreshUnreadNewsNumber(self);
        }

        public void InGameBrowser_ShowCustomerCare()
        {
            CaptainPlanet_InGameBrowser_ShowCustomerCare(self);
        }

        public void InGameBrowser_ShowCustomerCareWithBANType(BanType banType)
        {
            CaptainPlanet_InGameBrowser_ShowCustomerCareWithBANType(self, banType);
        }

        public void InGameBrowser_OpenPage(IGB_Page page)
        {
            CaptainPlanet_InGameBrowser_OpenPage(self, page);
        }

        public void InGameBrowser_OpenURL(string url)
        {
            IntPtr urlPtr = MarshalString(url);
            try
            {
                CaptainPlanet_InGameBrowser_OpenURL(self, urlPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(urlPtr);
            }
        }

        public void InGameBrowser_Close()
        {
            CaptainPlanet_InGameBrowser_Close(self);
        }

        public void InGameBrowser_Update()
        {
            CaptainPlanet_InGameBrowser_Update(self);
        }

        /// <summary>
        /// A null details string reaches native code as IntPtr.Zero, and the buffer is freed after
        /// the call.
        /// </summary>
        public void OnlineFramework_SendConnectivityEvent(OF_ConnectivityType type, OF_ConnectivityStatus status, string details)
        {
            IntPtr detailsPtr = MarshalString(details);
            try
            {
                CaptainPlanet_OnlineFramework_SendConnectivityEvent(self, type, status, detailsPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(detailsPtr);
            }
        }

        public void PrivacyPolicy_Remove()
        {
            CaptainPlanet_PrivacyPolicy_Remove(self);
        }

        protected void RegisterEndPoint_private(string devicetoken)
        {
            IntPtr devicetokenPtr = MarshalString(devicetoken);
            try
            {
                CaptainPlanet_RegisterEndPoint_private(self, devicetokenPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(devicetokenPtr);
            }
        }

        protected void UnRegisterEndPoint_private()
        {
            CaptainPlanet_UnRegisterEndPoint_private(self);
        }

        public void OpenDeviceNotificationSetting()
        {
            CaptainPlanet_OpenDeviceNotificationSetting(self);
        }

        public void CMP_ShowVendors()
        {
            CaptainPlanet_CMP_ShowVendors(self);
        }

        public void CMP_SetUserAgreeToAll()
        {
            CaptainPlanet_CMP_SetUserAgreeToAll(self);
        }

        public void CMP_SetUserDisagreeToAll()
        {
            CaptainPlanet_CMP_SetUserDisagreeToAll(self);
        }

        /// <summary>
        /// The player's answer on data collection, passed to the consent platform as agreeing or
        /// disagreeing to all.
        /// </summary>
        public bool DataCollectionAllowed
        {
            set
            {
                if (value)
                    CMP_SetUserAgreeToAll();
                else
                    CMP_SetUserDisagreeToAll();
            }
        }

        public void CMP_ShowPreferences()
        {
            CaptainPlanet_CMP_ShowPreferences(self);
        }

        public static void TestNativeCrash()
        {
            CaptainPlanet_TestNativeCrash();
        }

        public void ShowRateUsApplePopup()
        {
            CaptainPlanet_ShowRateUsApplePopup(self);
        }

        public void RegisterSaveCloudCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
            CaptainPlanet_RegisterSaveCloudCallback(self, callbackFunc);
        }

        /// <summary>
        /// Both buffers are freed once the native call returns. Nothing is returned here; the
        /// registered SaveLoadCloudCallbackFunc signature carries a status, a file name and data.
        /// </summary>
        public void SaveCloudData(string filename, string fileData)
        {
            IntPtr filenamePtr = MarshalString(filename);
            IntPtr fileDataPtr = MarshalString(fileData);
            try
            {
                CaptainPlanet_SaveCloudData(self, filenamePtr, fileDataPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(filenamePtr);
                Marshal.FreeCoTaskMem(fileDataPtr);
            }
        }

        public void RegisterLoadCloudCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
            CaptainPlanet_RegisterLoadCloudCallback(self, callbackFunc);
        }

        public void LoadCloudData(string filename)
        {
            IntPtr filenamePtr = MarshalString(filename);
            try
            {
                CaptainPlanet_LoadCloudData(self, filenamePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(filenamePtr);
            }
        }

        public void RegisterDeleteCloudCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
            CaptainPlanet_RegisterDeleteCloudCallback(self, callbackFunc);
        }

        public void DeleteCloudData(string filename)
        {
            IntPtr filenamePtr = MarshalString(filename);
            try
            {
                CaptainPlanet_DeleteCloudData(self, filenamePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(filenamePtr);
            }
        }

        public void RegisterUserChangesCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
            CaptainPlanet_RegisterUserChangesCallback(self, callbackFunc);
        }

        public void RegisterCloudQuotaExceededCallback(CloudQuotaExceededCallbackFunc callbackFunc)
        {
            CaptainPlanet_RegisterCloudQuotaExceededCallback(self, callbackFunc);
        }

        public void RegisterHandleAudioIntrruption(AudioInterruptionCallbackFunc callbackFunc)
        {
            CaptainPlanet_RegisterHandleAudioIntrruption(self, callbackFunc);
        }

        public void RegisterOnApplicationBecomeActive(OnApplicationBecomeActiveCallback callbackFunc)
        {
            CaptainPlanet_RegisterOnApplicationBecomeActive(self, callbackFunc);
        }

        public void ShowAppleArcadeSplashScreen(AASplashScreenCompletedCallback callbackFunc)
        {
            CaptainPlanet_ShowAppleArcadeSplashScreen(self, callbackFunc);
        }

        public void StopAppleArcadeSplashScreen(bool forceSkip)
        {
            CaptainPlanet_StopAppleArcadeSplashScreen(self, forceSkip);
        }

        protected void GO_Init_private(string initJson)
        {
            IntPtr initJsonPtr = MarshalString(initJson);
            try
            {
                CaptainPlanet_GO_Init_private(self, initJsonPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(initJsonPtr);
            }
        }


        public bool IsRestrictionPresent(CompliancyRestriction restriction)
        {
            return CaptainPlanet_IsRestrictionPresent(self, restriction);
        }

        /// <summary>
        /// Hands the compliance data to the native library. The task ends with whether the age
        /// gate must be shown, or fails with a CompliancyRegistrationException that carries the
        /// library's error code.
        /// </summary>
        public Task<bool> InitCompliancy(string dataJson)
        {
            // The handler is attached before the native call, so a callback raised during
            // InitCompliancy_private is not missed. compliancyInitedSource is shared, so a second
            // call returns the same task. The extra handler it adds is ignored once the task is
            // complete, because it uses TrySet.
            WhenCompliancyChecked(compliancyInitedSource);
            InitCompliancy_private(dataJson);
            return CompliancyInited;
        }

        /// <summary>
        /// Registers the age and gender the player gave at the age gate; fails like InitCompliancy.
        /// </summary>
        public Task<bool> RegisterCompliancy(int age, Gender gender)
        {
            // Uses a new source per call, unlike InitCompliancy. If the InitCompliancy task is
            // still pending, the next compliancy callback completes both tasks with the same
            // outcome, since every pending handler receives it.
            TaskCompletionSource<bool> registered = new TaskCompletionSource<bool>();
            WhenCompliancyChecked(registered);
            RegisterCompliancy_private(age, gender);
            return registered.Task;
        }

        private void WhenCompliancyChecked(TaskCompletionSource<bool> source)
        {
            // Declared before it is assigned so the lambda can unsubscribe itself, which makes
            // each handler one-shot. Removing it inside the event leaves the current invocation
            // list intact, so every handler subscribed at that moment still runs. Example:
            // errorCode 0 with isAgeGateNeeded true completes the task with true. errorCode 5
            // faults it with a CompliancyRegistrationException whose errorCode is 5.
            Action<int, bool> checkedHandler = null;
            checkedHandler = (errorCode, isAgeGateNeeded) =>
            {
                OnCompliancyChecked -= checkedHandler;
                if (errorCode != 0)
                {
                    CompliancyRegistrationException exception = new CompliancyRegistrationException();
                    exception.errorCode = errorCode;
                    source.TrySetException(exception);
                }
                else
                    source.TrySetResult(isAgeGateNeeded);
            };
            OnCompliancyChecked += checkedHandler;
        }

        /// <summary>
        /// Sends a pointcut (Pointcut's events) to the CRM; true when the CRM handled it.
        /// </summary>
        public bool CRM_TriggerPointcut(string location, JObject dataJson)
        {
            // The JSON is serialized without indentation, and a null dataJson reaches native code
            // as IntPtr.Zero. The native result is taken before finally frees both buffers.
            IntPtr locationPtr = MarshalString(location);
            IntPtr dataPtr = MarshalString(dataJson?.ToString(Formatting.None));
            try
            {
                return CaptainPlanet_CRM_TriggerPointcut(self, locationPtr, dataPtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(locationPtr);
                Marshal.FreeCoTaskMem(dataPtr);
            }
        }

        /// <summary>
        /// Reads the value from the native library by name, not from crmGameConfig. The name buffer
        /// is freed after the call, even when the call throws.
        /// </summary>
        public int GameOptions2_GetInt(string name)
        {
            IntPtr namePtr = MarshalString(name);
            try
            {
                return CaptainPlanet_GameOptions2_GetInt(self, namePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(namePtr);
            }
        }

        public float GameOptions2_GetFloat(string name)
        {
            IntPtr namePtr = MarshalString(name);
            try
            {
                return CaptainPlanet_GameOptions2_GetFloat(self, namePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(namePtr);
            }
        }

        public bool GameOptions2_GetBool(string name)
        {
            IntPtr namePtr = MarshalString(name);
            try
            {
                return CaptainPlanet_GameOptions2_GetBool(self, namePtr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(namePtr);
            }
        }

        public string GameOptions2_GetString(string name)
        {
            IntPtr namePtr = MarshalString(name);
            try
            {
                // The returned text is copied into a managed string before finally frees the name
                // buffer; a zero pointer from native code gives null.
                return ReadString(CaptainPlanet_GameOptions2_GetString(self, namePtr));
            }
            finally
            {
                Marshal.FreeCoTaskMem(namePtr);
            }
        }

        /// <summary>
        /// Reads the offline store catalogue from the social networks' settings file, when the data
        /// holds one, and hands it to OnOfflineStoreLoaded.
        /// </summary>
        private void LoadOfflineStore()
        {
            string snsConfig = SocialManager.ReadSnsConfig();
            // A null settings file means no offline store and no event. Otherwise the whole text
            // is parsed as JSON, so malformed content throws out of InitOnlineLibs. Subscribers
            // must be attached before InitOnlineLibs runs, because the event is raised
            // synchronously.
            if (snsConfig == null)
                return;
            onOfflineStoreLoadedAction?.Invoke(new OfflineStoreData(JToken.Parse(snsConfig)));
        }

        /// <summary>
        /// A UTF-8 copy of value for a native call, freed with Marshal.FreeCoTaskMem; IntPtr.Zero
        /// for null.
        /// </summary>
        private static IntPtr MarshalString(string value)
        {
            return Marshal.StringToCoTaskMemUTF8(value);
        }

        /// <summary>
        /// Reads a string the native library returns; it keeps the buffer.
        /// </summary>
        private static string ReadString(IntPtr value)
        {
            // A zero pointer gives null.
            return Marshal.PtrToStringUTF8(value);
        }

        /// <summary>
        /// The online services the engine created; the static native callbacks deliver to it.
        /// </summary>
        public static CaptainPlanet Instance { get; private set; }

        /// <summary>
        /// The client id the online services were created with; null before Init.
        /// </summary>
        public string SavedClientId { get; private set; }

        /// <summary>
        /// Sets Instance first so that native callbacks reach this object. The task sources and
        /// dictionaries are created before any callback can use them. Its own handlers are
        /// subscribed to OnGaiaInitialized and OnGameCenterLogin before any outside subscriber, so
        /// those tasks are already complete when later subscribers run. Creating another instance
        /// replaces Instance.
        /// </summary>
        [Preserve]
        public CaptainPlanet()
        {
            Instance = this;
            compliancyInitedSource = new TaskCompletionSource<bool>();
            gaiaInitializedSource = new TaskCompletionSource<bool>();
            gameCenterLogin = new TaskCompletionSource<bool>();
            gameOptionsDict = new Dictionary<string, object>();
            changers = new Dictionary<string, CRMDatabaseChanger>();
            OnGaiaInitialized += CaptainPlanet_OnGaiaInitialized;
            OnGameCenterLogin += CaptainPlanet_OnGameCenterLogin;
            ConstructNative();
        }

        /// <summary>
        /// Each subscription made here is undone in ISystem.OnDestroy, in the same pairs.
        /// </summary>
        void ISystem.OnCreate()
        {
            // The CRM's game options join the engine's performance options.
            GameApplication.Instance?.FindSystem<PerformanceOptionSystem>()?.AddProvider(this);
            // The native libraries hear when the app comes back to the front and when the
            // language changes.
            if (GameApplication.Instance != null)
                GameApplication.Instance.AppResumed += OnAppResumed;
            Languages.CultureChanged += Localization_LanguageChanged;
            // Init creates the native services but does not start Gaia. InitOnlineLibs does that,
            // called here from ReInitGaia and initAfterGameCenterLogin.
            Init();
        }

        void ISystem.OnUpdate(double dt)
        {
            // The native library is not pumped before Init or after Kill.
            if (!isInitialized)
                return;
            OnUpdate_private(dt);
            EngineLib.DeleteSystems();
        }

        /// <summary>
        /// Mirrors OnCreate: the provider and both subscriptions are removed before Kill destroys
        /// the native object.
        /// </summary>
        void ISystem.OnDestroy()
        {
            GameApplication.Instance?.FindSystem<PerformanceOptionSystem>()?.RemoveProvider(this);
            if (GameApplication.Instance != null)
                GameApplication.Instance.AppResumed -= OnAppResumed;
            Languages.CultureChanged -= Localization_LanguageChanged;
            Kill();
        }

        public void ReInitGaia()
        {
            // With reinit true, the GLOTv3, IAP, offline store, popup, CRM and in-game browser
            // setup is skipped, and only the token scope and the Gaia start run again.
            // gaiaInitializedSource is already complete after the first report, so
            // ListenInitialized and ResumingConfigFetch keep the first outcome.
            InitOnlineLibs(true);
        }

        public void Init()
        {
            // Runs once; it can run again only after Kill clears isInitialized.
            if (isInitialized)
                return;
            // The client id and data center the program was started with, when it was given them.
            GameApplication.Arguments args = GameApplication.Instance != null ? GameApplication.Instance.Args : null;
            // Null when there is no GameApplication or no arguments; OnCreate_private then
            // receives IntPtr.Zero for the client id.
            SavedClientId = args?.ClientId;
            // Only the client id is given. The other strings go as IntPtr.Zero, ggi as 0, and the
            // events data as a zero pointer with size 0.
            OnCreate_private(SavedClientId, null, null, 0, null, null, null, null, IntPtr.Zero, 0);
            // An empty or missing data center leaves the saved one untouched.
            if (!string.IsNullOrEmpty(args?.DataCenter))
                Gaia_SetSavedDataCenter(args.DataCenter);
            // The storage is initialized before it is assigned, and IsInitialized is set last, so
            // the can-apply flag is computed with both in place.
            HestiaStorage hestia = new HestiaStorage();
            hestia.Init();
            HestiaStorage = hestia;
            IsInitialized = true;
        }

        public void InitOnlineLibs(bool reinit = false)
        {
            // The settings are the game definition's component, as the other settings are found.
            CaptainPlanetSettingsComponent settings = GameApplication.Instance?.GameDefinition?.GetComponent<CaptainPlanetSettingsComponent>();
            if (!reinit)
            {
                // The tracking events file of the settings, from the data paths, with its size.
                string eventsPath = settings != null ? GameApplication.Instance.FindSystem<FileSystemManager>()?.FindDataFile(settings.EventsJson_iOS_Filename) : null;
                // The whole file is read into memory, and its length in bytes becomes
                // eventsJsondataSize.
                byte[] events = eventsPath != null ? System.IO.File.ReadAllBytes(eventsPath) : null;
                IntPtr[] strings = { MarshalString(settings?.FakeBillingFilename), MarshalString(GameApplication.Instance?.BundleId) };
                try
                {
                    // fixed pins the array so the garbage collector cannot move it during the
                    // native call. A null array pins to a null pointer, so IntPtr.Zero and size 0
                    // are passed. The pin ends with the statement, so native code must not keep
                    // the pointer.
                    unsafe
                    {
                        fixed (byte* eventsJson = events)
                            CaptainPlanet_Init_GLOTv3_private(self, (IntPtr)eventsJson, events != null ? events.Length : 0);
                    }
                    // strings[0] is the fake billing filename and strings[1] is the bundle id;
                    // either one is IntPtr.Zero when absent.
                    CaptainPlanet_Init_IAP_private(self, strings[0], strings[1]);
                }
                finally
                {
                    foreach (IntPtr str in strings)
                        Marshal.FreeCoTaskMem(str);
                }
                // Raises OnOfflineStoreLoaded synchronously, after IAP setup and before the
                // popups, CRM and in-game browser are set up.
                LoadOfflineStore();
                CaptainPlanet_Init_PopUps_private(self);
                CaptainPlanet_Init_CRM_private(self);
                CaptainPlanet_Init_InGameBrowser_private(self);
            }
            // The access token's scope is set before Gaia starts.
            if (settings != null)
                Gaia_SetAccessTokenScope(settings.AccessTokenScope);
            // A Gaia that cannot start reports the error the way its callback would.
            if (!CaptainPlanet_Init_Gaia_private(self))
                GaiaInitialized(ConnectionStatus.Error, null);
        }

        /// <summary>
        /// Calls listener once Gaia has started: with true when it started, false when it reported
        /// an error. A listener added after that is called at once.
        /// </summary>
        public void ListenInitialized(Action<bool> listener)
        {
            // The continuation reads task.Result, which is true for Success and false otherwise.
            // ExecuteSynchronously lets it run on the thread that completes the source: the one
            // delivering the native Gaia callback, or the one in InitOnlineLibs when Gaia cannot
            // start.
            gaiaInitializedSource.Task.ContinueWith(task => listener(task.Result), TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Takes the full setup path, not the reinit path used by ReInitGaia.
        /// </summary>
        public void initAfterGameCenterLogin()
        {
            InitOnlineLibs();
        }

        private void CaptainPlanet_OnGaiaInitialized(ConnectionStatus arg1, string arg2)
        {
            // Any status other than Success, including Ban or Maintenance, completes the task with
            // false. TrySetResult ignores every report after the first.
            gaiaInitializedSource.TrySetResult(arg1 == ConnectionStatus.Success);
        }

        private void CaptainPlanet_OnGameCenterLogin()
        {
            gameCenterLogin.TrySetResult(true);
        }

        public void RequestTrackingAuthorization()
        {
            // The native library is asked first, so the authorization request is made only when it
            // reports that one is needed.
            if (CaptainPlanet_TrackingAuthorizationNeeded_private(self))
                RequestTrackingAuthorization_private();
        }

        /// <summary>
        /// Order matters. The native OnDestroy runs while the object still exists. The Hestia
        /// storage is then disposed through its setter, and isInitialized is cleared, which also
        /// turns CanApplyStashedHestiaConfig false. Only after that does Dispose destroy the native
        /// object. Instance is cleared only if it still points here, so a newer instance keeps
        /// receiving callbacks.
        /// </summary>
        public void Kill()
        {
            if (!isInitialized)
                return;
            OnDestroy_private();
            HestiaStorage = null;
            IsInitialized = false;
            Dispose();
            if (Instance == this)
                Instance = null;
        }

        private void OnAppResumed()
        {
            OnResume_private();
        }

        /// <summary>
        /// The remote config that Hestia stashed, or null.
        /// </summary>
        public JObject StashedHestiaConfig => hestiaStorage?.Stash;

        /// <summary>
        /// Does nothing before Init or after Kill, when no storage exists. Otherwise it stores the
        /// config and saves it at once.
        /// </summary>
        public void StashHestiaConfig(JObject hestiaJson)
        {
            if (hestiaStorage == null)
                return;
            hestiaStorage.SetStash(hestiaJson);
            hestiaStorage.SaveStash();
        }

        private void UpdateCanApplyStashedHestiaConfig()
        {
            // True only when all three hold: initialized, a storage present, and a stash present.
            // Example: after Kill both isInitialized and the storage are gone, so the value turns
            // false and the change event fires if it was true.
            CanApplyStashedHestiaConfig = isInitialized && hestiaStorage != null && hestiaStorage.Stash != null;
        }

        public void RegisterEndPoint(string devicetoken)
        {
            RegisterEndPoint_private(devicetoken);
        }

        /// <summary>
        /// Pointcut is paused before the native library hears of the pause.
        /// </summary>
        public void OnPause()
        {
            Pointcut.Pause();
            OnPause_private();
        }

        /// <summary>
        /// When the caller gives no title, message or description, the default literal strings are
        /// sent as they are. All four buffers are freed after the call.
        /// </summary>
        public void ShareFile(string filePath, string title = "title", string message = "message", string description = "description")
        {
            IntPtr[] strings = { MarshalString(filePath), MarshalString(title), MarshalString(message), MarshalString(description) };
            try
            {
                ShareFile_private(strings[0], strings[1], strings[2], strings[3]);
            }
            finally
            {
                foreach (IntPtr str in strings)
                    Marshal.FreeCoTaskMem(str);
            }
        }

        public void IGPLaunch()
        {
            // Always launches with language index 0, whatever the current language.
            LaunchIGP_private(0);
        }

        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
            // Only the new culture's code is passed; the previous culture is not used.
            OnLanguageChanged_private(to.CultureCode);
        }

        private void InputManager_OnDeviceConnect(IInputDevice inputDevice)
        {
        }

        private void InputManager_OnDeviceDisconnected(IInputDevice inputDevice)
        {
        }

        private void Keyboard_KeyChangedEvent(InputManager.Key key, bool isDown)
        {
        }

        /// <summary>
        /// Cleared first, so a null config leaves no options. The JSON type of each top-level
        /// property picks the native getter, but the stored value is whatever the native library
        /// returns for that name. Example: for a property "x": 2.5 the type is Float, so the entry
        /// becomes GameOptions2_GetFloat("x"). Properties of other types, such as objects, arrays
        /// or null, get no entry.
        /// </summary>
        private void FillGameOptionsDict()
        {
            gameOptionsDict.Clear();
            if (crmGameConfig == null)
                return;
            foreach (JProperty option in crmGameConfig.Properties())
            {
                switch (option.Value.Type)
                {
                    case JTokenType.Integer:
                        gameOptionsDict[option.Name] = GameOptions2_GetInt(option.Name);
                        break;
                    case JTokenType.Float:
                        gameOptionsDict[option.Name] = GameOptions2_GetFloat(option.Name);
                        break;
                    case JTokenType.Boolean:
                        gameOptionsDict[option.Name] = GameOptions2_GetBool(option.Name);
                        break;
                    case JTokenType.String:
                        gameOptionsDict[option.Name] = GameOptions2_GetString(option.Name);
                        break;
                }
            }
        }
        
        /// <summary>
        /// These properties call the native library on every read. String results are copied by
        /// ReadString and are null when native code returns a zero pointer.
        /// </summary>
        public bool IsNetworkAvailable => CaptainPlanet_Platform_IsNetworkAvailable_private(self);

        public bool IsWifiAvailable => CaptainPlanet_Platform_IsWifiAvailable_private(self);

        public bool IsConnectedInternet => CaptainPlanet_CheckConnectedInternet_private(self);

        public string DataCenter => ReadString(CaptainPlanet_Gaia_GetDataCenter_private(self));

        public GeoLocation Location
        {
            get
            {
                string location = ReadString(CaptainPlanet_Platform_GetGeolocation_private(self));
                // An empty or null reply gives null; any other text is parsed as JSON into
                // GeoLocation, so malformed text throws.
                return string.IsNullOrEmpty(location) ? null : JsonConvert.DeserializeObject<GeoLocation>(location);
            }
        }

        public string Language => ReadString(CaptainPlanet_Platform_GetLanguage_private(self));

        public string CountryCode => ReadString(CaptainPlanet_Platform_GetCountryCode_private(self));

        public string PandoraURL => ReadString(CaptainPlanet_Gaia_GetPandoraURL_private(self));

        public string FederationURL => ReadString(CaptainPlanet_Gaia_GetFederationURL_private(self));

        public string TrackingEtsURL => ReadString(CaptainPlanet_Gaia_GetTrackingEtsURL_private(self));

        public string AnonymousCredential => ReadString(CaptainPlanet_Gaia_GetAnonymousCredential_private(self));

        public string AnonymousPassword => ReadString(CaptainPlanet_Gaia_GetAnonymousPassword_private(self));

        public string ShiftedAlias => ReadString(CaptainPlanet_Gaia_GetShiftedAlias_private(self));

        public string AccessToken => ReadString(CaptainPlanet_Gaia_GetAccessToken_private(self));

        public string FedId => ReadString(CaptainPlanet_Gaia_GetFedId_private(self));

        public string GDID => ReadString(CaptainPlanet_Gaia_GetGDID_private(self));

        public string HDIDFV => ReadString(CaptainPlanet_Platform_GetHDIDFV_private(self));

        public string GameCenterUID => ReadString(CaptainPlanet_GameCenter_GetUID_private(self));

        public string GameCenterPassword => ReadString(CaptainPlanet_GameCenter_GetPassword_private(self));

        public void LogMessage(string message)
        {
            LogMessage_private(message);
        }

        /// <summary>
        /// 0 when no storage exists, that is, before Init or after Kill.
        /// </summary>
        public int HestiaSlot => hestiaStorage != null ? hestiaStorage.CurrentSlot : 0;

        /// <summary>
        /// The setter raises CanApplyStashedHestiaConfigChanged only when the value actually
        /// changes, so recomputing the same value raises nothing.
        /// </summary>
        public bool CanApplyStashedHestiaConfig
        {
            get => canApplyStashedHestiaConfig;
            private set
            {
                if (canApplyStashedHestiaConfig == value)
                    return;
                canApplyStashedHestiaConfig = value;
                canApplyStashedHestiaConfigChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Write-only: each assignment also recomputes CanApplyStashedHestiaConfig.
        /// </summary>
        private bool IsInitialized
        {
            set
            {
                isInitialized = value;
                UpdateCanApplyStashedHestiaConfig();
            }
        }

        /// <summary>
        /// Unsubscribes and disposes the previous storage before taking the new one, so assigning
        /// null in Kill releases it. Because the old storage is always disposed first, the new
        /// value must not be that same object.
        /// </summary>
        private HestiaStorage HestiaStorage
        {
            set
            {
                if (hestiaStorage != null)
                {
                    hestiaStorage.StashChanged -= HestiaStorage_Changed;
                    hestiaStorage.Dispose();
                }
                hestiaStorage = value;
                if (hestiaStorage != null)
                    hestiaStorage.StashChanged += HestiaStorage_Changed;
                UpdateCanApplyStashedHestiaConfig();
            }
        }

        /// <summary>
        /// The same task on every read, completed through InitCompliancy.
        /// </summary>
        public Task<bool> CompliancyInited => compliancyInitedSource.Task;

        /// <summary>
        /// Exposes the live dictionary, so readers see the values refilled on the next
        /// CrmGameConfig assignment.
        /// </summary>
        IReadOnlyDictionary<string, object> IPerformanceOptionProvider.Options => gameOptionsDict;

        #region Events Definition

        /// <summary>
        /// Each event keeps its handlers in a private field, so the static callbacks can invoke
        /// that field through Instance. A notification that arrives with no handlers is dropped.
        /// </summary>
        public event Action<CaptainPlanet.ConnectionStatus, string> OnGaiaInitialized
        {
            add { this.onGaiaInitializedActions += value; }
            remove { this.onGaiaInitializedActions -= value; }
        }

        public event Action<string> OnGaiaFastInitialized
        {
            add { this.onGaiaFastInitializedAction += value; }
            remove { this.onGaiaFastInitializedAction -= value; }
        }

        public event Action<string> OnUserAliasAvailable
        {
            add { this.onUserAliasAvailableAction += value; }
            remove { this.onUserAliasAvailableAction -= value; }
        }

        public event Action<int> OnUnreadNewsChanged
        {
            add { this.onUnreadNewsChangedAction += value; }
            remove { this.onUnreadNewsChangedAction -= value; }
        }

        public event Action<OfflineStoreData> OnOfflineStoreLoaded
        {
            add { this.onOfflineStoreLoadedAction += value; }
            remove { this.onOfflineStoreLoadedAction -= value; }
        }

        /// <summary>
        /// Private: only WhenCompliancyChecked subscribes to it, and only with one-shot handlers.
        /// </summary>
        private event Action<int, bool> OnCompliancyChecked
        {
            add { this.onCompliancyCheckedAction += value; }
            remove { this.onCompliancyCheckedAction -= value; }
        }

        private event Action OnDidomiReady
        {
            add { this.onDidomiReadyAction += value; }
            remove { this.onDidomiReadyAction -= value; }
        }

        public event Action<InformationTrackingStatus> OnATTrackingStatusChanged
        {
            add { this.onATTrackingStatusChangedAction += value; }
            remove { this.onATTrackingStatusChangedAction -= value; }
        }

        public event Action<string> OnRedirectFromPopup
        {
            add { this.onRedirectFromPopupAction += value; }
            remove { this.onRedirectFromPopupAction -= value; }
        }

        public event Action<JObject> OnHestiaDispatched
        {
            add { this.onHestiaDispatchedAction += value; }
            remove { this.onHestiaDispatchedAction -= value; }
        }

        public event Action<int> OnIGBErrCodeChanged
        {
            add { this.onIGBErrCodeChangedAction += value; }
            remove { this.onIGBErrCodeChangedAction -= value; }
        }

        public event EventHandler CanApplyStashedHestiaConfigChanged
        {
            add { this.canApplyStashedHestiaConfigChanged += value; }
            remove { this.canApplyStashedHestiaConfigChanged -= value; }
        }

        public event Action<string> OnAutomationEvent
        {
            add { this.onAutomationEventAction += value; }
            remove { this.onAutomationEventAction -= value; }
        }

        public event Action OnGameCenterLogin
        {
            add { this.onGameCenterLoginAction += value; }
            remove { this.onGameCenterLoginAction -= value; }
        }

        #endregion

        #region GaiaPublicFunctions

        /// <summary>
        /// Native code passes back a GCHandle that refers to a GaiaRequest. The handle is freed
        /// here, so each handle may be delivered only once. A zero handle is ignored, and a target
        /// that is not a GaiaRequest is dropped after the free. This callback uses no Instance, so
        /// it works even when Instance is null.
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(GaiaRequestAdapterCallback))]
        public static void CompleteGaiaRequest(IntPtr gaiaRequestHandle, int responseCode, string responseStr)
        {
            if (gaiaRequestHandle == IntPtr.Zero)
                return;
            GCHandle handle = GCHandle.FromIntPtr(gaiaRequestHandle);
            GaiaRequest request = handle.Target as GaiaRequest;
            handle.Free();
            request?.SetCompleted(responseCode, responseStr);
        }

        /// <summary>
        /// Also called directly by InitOnlineLibs with Error when Gaia cannot start. The report is
        /// dropped when Instance is null, for example after Kill.
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(GaiaInitializedCallback))]
        private static void GaiaInitialized(ConnectionStatus configStatus, string banMessage)
        {
            Instance?.onGaiaInitializedActions?.Invoke(configStatus, banMessage);
        }

        [Manhattan.MonoPInvokeCallback(typeof(GaiaFastInitializedCallback))]
        private static void GaiaFastInitialized(string federationUrl)
        {
            Instance?.onGaiaFastInitializedAction?.Invoke(federationUrl);
        }

        [Manhattan.MonoPInvokeCallback(typeof(UserAliasAvailableCallback))]
        private static void UserAliasAvailable(string alias)
        {
            Instance?.onUserAliasAvailableAction?.Invoke(alias);
        }
        #endregion GaiaPublicFunctions

        #region InGameBrowserPublicFunctions
        [Manhattan.MonoPInvokeCallback(typeof(IGB_UnreadNewsChangedCallback))]
        private static void IGB_UnreadNewsChanged(Int32 unreadNewsNumber)
        {
            Instance?.onUnreadNewsChangedAction?.Invoke(unreadNewsNumber);
        }
        #endregion

        #region ComplianceFunctions
        /// <summary>
        /// Forwards to OnCompliancyChecked, where the one-shot handlers from WhenCompliancyChecked
        /// fault their tasks on a nonzero errorCode.
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(CompliancyCallback))]
        private static void CompliancyFinishedCallback(int errorCode, bool isAgeGateNeeded)
        {
            Instance?.onCompliancyCheckedAction?.Invoke(errorCode, isAgeGateNeeded);
        }

        [Manhattan.MonoPInvokeCallback(typeof(DidomiCallback))]
        private static void DidomiSDKReadyCallback()
        {
            Instance?.onDidomiReadyAction?.Invoke();
        }

        [Manhattan.MonoPInvokeCallback(typeof(ATTrackingCallback))]
        private static void ATTracking(InformationTrackingStatus status)
        {
            Instance?.onATTrackingStatusChangedAction?.Invoke(status);
        }

        [Manhattan.MonoPInvokeCallback(typeof(RedirectFromPopupCallback))]
        private static void PopUps_RedirectFromPopupCallback(String action)
        {
            Instance?.onRedirectFromPopupAction?.Invoke(action);
        }

        [Manhattan.MonoPInvokeCallback(typeof(IGB_ErrCodeChangedCallback))]
        private static void IGB_ErrCodeChanged(Int32 errCode)
        {
            Instance?.onIGBErrCodeChangedAction?.Invoke(errCode);
        }
        #endregion

        #region CRM
        public bool HasGameConfig
        {
            get => crmGameConfig != null;
        }

        /// <summary>
        /// Write-only. It rebuilds the changers and then the options from the new value; null
        /// empties both.
        /// </summary>
        public JObject CrmGameConfig
        {
            set
            {
                crmGameConfig = value;
                RefreshDatabases();
                FillGameOptionsDict();
            }
        }

        /// <summary>
        /// The CRM's table overrides, by the database of the game config that holds them.
        /// </summary>
        internal IReadOnlyDictionary<string, CRMDatabaseChanger> Changers => changers;

        /// <summary>
        /// Only top-level properties whose value is a JSON object become changers, keyed by
        /// property name. Example: {"a": {"t": 1}, "b": 3} yields a changer for "a" only.
        /// FillGameOptionsDict reads the same config and makes "b" (Integer) an option while
        /// skipping "a".
        /// </summary>
        private void RefreshDatabases()
        {
            changers.Clear();
            if (crmGameConfig == null)
                return;
            foreach (JProperty table in crmGameConfig.Properties())
            {
                JObject tables = table.Value as JObject;
                if (tables != null)
                    changers[table.Name] = new CRMDatabaseChanger(tables);
            }
        }

        /// <summary>
        /// Each stash change recomputes the flag, so CanApplyStashedHestiaConfig follows the
        /// storage.
        /// </summary>
        private void HestiaStorage_Changed(object s, EventArgs a)
        {
            UpdateCanApplyStashedHestiaConfig();
        }

        [Manhattan.MonoPInvokeCallback(typeof(AutomationEventCallback))]
        private static void OnAutomationEventCallback(string parameters)
        {
            Instance?.onAutomationEventAction?.Invoke(parameters);
        }

        [Manhattan.MonoPInvokeCallback(typeof(GameCenterLoginCallback))]
        private static void OnGameCenterLoginCallback()
        {
            Instance?.onGameCenterLoginAction?.Invoke();
        }
        #endregion CRM

        /// <summary>
        /// Carries the native compliancy error code; WhenCompliancyChecked sets errorCode to the
        /// nonzero value the callback delivered.
        /// </summary>
        public class CompliancyRegistrationException : Exception
        {
            public int errorCode = 0;
        }

        /// <summary>
        /// These enums cross the native boundary as int, so each member's number must match the
        /// value the native library uses.
        /// </summary>
        public enum BanType : int
        {
            Total = 0,
            Social = 1,
            JailbrokenDevice = 2,
            BannedFromEvent = 3,
        }

        /// <summary>
        /// Passed by value to IsRestrictionPresent. The members are numbered consecutively from 0
        /// to 84, so reordering them changes which restriction the native library is asked about.
        /// </summary>
        public enum CompliancyRestriction : int
        {
            REQUIRE_AGE_GATE = 0,
            REQUIRE_AGE_GATE_1 = 1,
            REQUIRE_AGE_GATE_1_1 = 2,
            REQUIRE_AGE_DISCLAIMER = 3,
            REQUIRE_DISCLAIMER = 4,
            REQUIRE_SOFTLAUNCH_SPECIFIC_MESSAGE = 5,
            FORBID_REMOTE_NOTIFICATIONS = 6,
            FORBID_REMOTE_NOTIFICATIONS_9_1 = 7,
            FORBID_LOCAL_NOTIFICATIONS = 8,
            FORBID_PURCHASE_INCENTIVES = 9,
            FORBID_PURCHASE_INCENTIVES_11 = 10,
            FORBID_PURCHASE_INCENTIVES_13 = 11,
            FORBID_PURCHASE_INCENTIVES_22 = 12,
            FORBID_PURCHASE_INCENTIVES_39 = 13,
            FORBID_MEMBERSHIP_PURCHASE = 14,
            FORBID_PERCENT_FREE_IAP = 15,
            REQUIRE_CURRENCY_TUTORIAL = 16,
            FORBID_PUBLIC_PERSONAL_INFO = 17,
            FORBID_CHAT = 18,
            FORBID_SOCIAL_FEATURES = 19,
            FORBID_SOCIAL_FEATURES_26 = 20,
            FORBID_SOCIAL_FEATURES_27 = 21,
            FORBID_SOCIAL_FEATURES_28 = 22,
            FORBID_SOCIAL_FEATURES_29 = 23,
            FORBID_SOCIAL_FEATURES_30 = 24,
            FORBID_SOCIAL_FEATURES_31 = 25,
            FORBID_SOCIAL_FEATURES_32 = 26,
            FORBID_SOCIAL_FEATURES_33 = 27,
            FORBID_SOCIAL_FEATURES_34 = 28,
            FORBID_SOCIAL_FEATURES_35 = 29,
            FORBID_SOCIAL_FEATURES_36 = 30,
            FORBID_PERSONAL_DATA_TRACKING = 31,
            FORBID_PERSONAL_DATA_TRACKING_40 = 32,
            FORBID_PERSONAL_DATA_TRACKING_40_1 = 33,
            FORBID_PERSONAL_DATA_TRACKING_40_2 = 34,
            FORBID_PERSONAL_DATA_TRACKING_41 = 35,
            FORBID_PERSONAL_DATA_TRACKING_41_1 = 36,
            FORBID_PERSONAL_DATA_TRACKING_41_2 = 37,
            FORBID_PERSONAL_DATA_TRACKING_46 = 38,
            FORBID_PERSONAL_DATA_TRACKING_46_1 = 39,
            FORBID_PERSONAL_DATA_TRACKING_46_2 = 40,
            REQUIRE_REAL_ID_REGISTRATION = 41,
            FORBID_UNREGISTERED_ACCESS_AFTER_PERIOD = 42,
            FORBID_UNREGISTERED_IAP = 43,
            REQUIRE_PARENTAL_APPROVAL = 44,
            CHECK_PARENTAL_CONSENT = 45,
            STANDARD_PARENTAL_INFO = 46,
            SPECIFIC_PARENTAL_INFO = 47,
            FORBID_GATCHA_DIRECT_SALE = 48,
            FORBID_SHOP_PROMOS = 49,
            FORBID_GPS_GEOLOC_USE = 50,
            FORBID_GPS_GEOLOC_USE_49 = 51,
            FORBID_GPS_GEOLOC_USE_49_1 = 52,
            FORBID_PROMO_TAGS = 53,
            FORBID_ACCESS_POPUP = 54,
            FORBID_ADS = 55,
            FORBID_ADS_48 = 56,
            FORBID_ADS_48_1 = 57,
            FORBID_ACCESS_DAILY_TIME_LIMIT = 58,
            FORBID_ACCESS_DAILY_TIME_LIMIT_51 = 59,
            FORBID_ACCESS_DAILY_TIME_LIMIT_51_1 = 60,
            FORBID_ACCESS_NIGHT_TIME = 61,
            FORBID_ACCESS_NIGHT_TIME_52 = 62,
            FORBID_ACCESS_NIGHT_TIME_52_1 = 63,
            REQUIRE_AFTER_AGE_GATE_DISCLAIMER = 64,
            REQUIRE_AFTER_AGE_GATE_DISCLAIMER_3 = 65,
            REQUIRE_AFTER_AGE_GATE_DISCLAIMER_4 = 66,
            HAS_DAILY_TIME_LIMIT = 67,
            HAS_DAILY_TIME_LIMIT_53 = 68,
            HAS_DAILY_TIME_LIMIT_53_1 = 69,
            FORBID_DIDOMI = 70,
            FORBID_SINGULAR = 71,
            FORBID_SINGULAR_56 = 72,
            FORBID_SINGULAR_56_1 = 73,
            REQUIRE_STORE_DISCLAIMER = 74,
            FORBID_IOS_TRACKING_CONSENT = 75,
            REQUIRE_CONFIRMATION_FOR_TARGETED_ADS = 76,
            REQUIRE_MENU_ENTRY_FOR_TARGETED_ADS = 77,
            FORBID_TARGETED_ADS = 78,
            FORBID_TARGETED_ADS_60_1 = 79,
            REQUIRE_CONFIRMATION_FOR_CROSS_BORDER_TRANSFER = 80,
            FORBID_GENDER_TRACKING = 81,
            FORBID_GENDER_TRACKING_63 = 82,
            FORBID_GENDER_TRACKING_63_1 = 83,
            UNKNOWN_RESTRICTION = 84,
        }

        /// <summary>
        /// Delivered by GaiaInitializedCallback. Only Success counts as a started Gaia for
        /// gaiaInitializedSource and ListenInitialized.
        /// </summary>
        public enum ConnectionStatus : int
        {
            Success = 0,
            Error = 1,
            MandatoryUpdate = 2,
            IpBlocked = 3,
            Maintenance = 4,
            Ban = 5,
            Optional = 6,
            SoftBanned = 7,
        }

        /// <summary>
        /// Passed as int to SetGender and RegisterCompliancy, and returned by
        /// CaptainPlanet_GetCompliancyGender.
        /// </summary>
        public enum Gender : int
        {
            Unknown = 0,
            Declined = 1,
            Male = 2,
            Female = 3,
        }

        /// <summary>
        /// The page argument of InGameBrowser_OpenPage.
        /// </summary>
        public enum IGB_Page : int
        {
            GameReview = 0,
            GameUpdate = 1,
            News = 2,
            Forum = 3,
            FacebookPage = 4,
            PrivacyPolicy = 5,
            TermsOfUse = 6,
            EULA = 7,
            CustomerCare = 8,
            CookiesPolicy = 9,
        }

        /// <summary>
        /// Delivered by ATTrackingCallback and forwarded through OnATTrackingStatusChanged.
        /// </summary>
        public enum InformationTrackingStatus : int
        {
            Authorized = 0,
            Denied = 1,
            NotDetermined = 2,
            Restricted = 3,
        }

        /// <summary>
        /// Sent together with OF_ConnectivityType by OnlineFramework_SendConnectivityEvent.
        /// </summary>
        public enum OF_ConnectivityStatus : int
        {
            Success = 0,
            Fail = 1,
            Dev = 2,
        }

        public enum OF_ConnectivityType : int
        {
            LoginTracker = 0,
            SinglePlayerDisconects = 1,
            MultiplayerDisconnects = 2,
            Chat = 3,
            Shop = 4,
            Matchmaking = 5,
            MatchmakingTime = 6,
            Custom_1 = 7,
            Custom_2 = 8,
        }

        /// <summary>
        /// The application's manifest: what the game ships, as the online services tell it.
        /// </summary>
        public Manifest Manifest { get; } = new Manifest();
    }
}
