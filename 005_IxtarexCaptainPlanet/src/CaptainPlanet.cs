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
using MonoTouch;

namespace Ixtarex.CaptainPlanet
{
    /// <summary>
    /// Managed wrapper over one native object held in self. Every instance extern takes that
    /// pointer as its first argument. CaptainPlanet_Gaia_ResetDeviceGLUID,
    /// CaptainPlanet_TestNativeCrash and CaptainPlanet_GetBuildDefines take none and can be called
    /// with no instance.
    /// </summary>
    [DependsOf(typeof(PerformanceOptionSystem))]
    public class CaptainPlanet :IDisposable, INativeReference, ISystem, IPerformanceOptionProvider
    {
        /// <summary>
        /// Holds IntPtr.Zero until a native object is attached. INativeReference.Self returns this
        /// value as it stands.
        /// </summary>
        [TemplateIgnore]
        private IntPtr self;
        private Action disposing;
        private bool autoDestroy;
        private bool disposed;
        /// <summary>
        /// A delegate field is null until something subscribes, and becomes null again when the
        /// last handler is removed. Invoke these fields only through a null check such as ?.Invoke.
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
        /// TaskCompletionSource runs awaiting continuations inline on the completing thread unless
        /// it was created with RunContinuationsAsynchronously. SetResult throws if the task is
        /// already complete, while TrySetResult does not.
        /// </summary>
        private TaskCompletionSource<bool> compliancyInitedSource;
        private TaskCompletionSource<bool> gaiaInitializedSource;
        private TaskCompletionSource<bool> gameCenterLogin;
        private bool isInitialized;
        private InputManager.InputHook inputHook;
        private bool canApplyStashedHestiaConfig;
        private Dictionary<string, object> gameOptionsDict;
        private HestiaStorage hestiaStorage;
        /// <summary>
        /// A delegate handed to native code must stay reachable for as long as native code may
        /// invoke it. If the GC collects it, native is left holding a dangling function pointer.
        /// These fields keep such references alive, so they must not become locals.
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
        private JObject crmGameConfig;
        private Dictionary<string, CRMDatabaseChanger> changers;

        /// <summary>
        /// Sent by native, so status needs I1 to be read as one byte. strFilename and strData
        /// arrive as managed copies of native strings.
        /// </summary>
        public delegate void SaveLoadCloudCallbackFunc([MarshalAs(UnmanagedType.I1)]bool status, string strFilename, string strData);
        public delegate void CloudQuotaExceededCallbackFunc([MarshalAs(UnmanagedType.I1)]bool isFull);
        /// <summary>
        /// Both flags are one-byte native bools, so each needs I1. Without it the two values would
        /// be read from the wrong widths.
        /// </summary>
        public delegate void AudioInterruptionCallbackFunc([MarshalAs(UnmanagedType.I1)] bool isBegan, [MarshalAs(UnmanagedType.I1)] bool shouldResume);
        public delegate void OnApplicationBecomeActiveCallback();
        public delegate void AASplashScreenCompletedCallback();
        public delegate void ATTrackingCallback(InformationTrackingStatus status);
        public delegate void AutomationEventCallback(string parameters);
        public delegate void CompliancyCallback(int errorCode, [MarshalAs(UnmanagedType.I1)] bool isAgeGateNeeded);
        public delegate void DidomiCallback();
        public delegate void GaiaFastInitializedCallback(string federationUrl);
        public delegate void GaiaInitializedCallback(ConnectionStatus configStatus, string banMessage);
        /// <summary>
        /// responseCode and responseStr come from native together with the handle that identifies
        /// the request.
        /// </summary>
        public delegate void GaiaRequestAdapterCallback(IntPtr requestHandle, int responseCode, string responseStr);
        public delegate void GameCenterLoginCallback();
        public delegate void IGB_ErrCodeChangedCallback(int errCode);
        public delegate void IGB_ExitCallback();
        public delegate void IGB_UnreadNewsChangedCallback(int unreadNewsNumber);
        public delegate void RedirectFromPopupCallback(string action);
        public delegate void UserAliasAvailableCallback(string alias);
        
        [TemplateIgnore]
        IntPtr INativeReference.Self { get => self; }

        /// <summary>
        /// Custom accessors with plain += and -= are not atomic, unlike the compare-exchange loop a
        /// field-like event gets. Add and remove handlers from one thread. The same holds for every
        /// event in this class.
        /// </summary>
        protected event Action Disposing
        {
            add { disposing += value; }
            remove { disposing -= value; }
        }

        #region Initialization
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
        /// The autoDestroy parameter hides the field of the same name. Inside this method, the
        /// field is this.autoDestroy.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        private void CloseHandle()
        {
        }

        /// <summary>
        /// A using statement on a CaptainPlanet calls this explicit IDisposable.Dispose. A direct
        /// call on a CaptainPlanet reference goes to the public Dispose below instead, so both must
        /// do the same work.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The bool parameter hides the disposing event field. Inside this method, the Action is
        /// reachable only as this.disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void setGaiaRequestAdapterCallback(GaiaRequestAdapterCallback callback)
        {
        }

        public void setGaiaInitializedCallback(GaiaInitializedCallback callback)
        {
        }

        public void setGaiaFastInitializedCallback(GaiaFastInitializedCallback callback)
        {
        }

        public void setUserAliasAvailableCallback(UserAliasAvailableCallback callback)
        {
        }

        public void setUnreadNewsChangedCallback(IGB_UnreadNewsChangedCallback callback)
        {
        }

        public void setCompliancyCallback(CompliancyCallback callback)
        {
        }

        public void setDidomiSDKReadyCallback(DidomiCallback callback)
        {
        }

        public void setATTrackingCallback(ATTrackingCallback status)
        {
        }

        public void setRedirectFromPopupCallback(RedirectFromPopupCallback callback)
        {
        }

        public void setIGBExitCallback(IGB_ExitCallback callback)
        {
        }

        public void setIGBOnErrorCallback(IGB_ErrCodeChangedCallback callback)
        {
        }

        public void setAutomationEventCallback(AutomationEventCallback callback)
        {
        }

        public void setGameCenterLoginCallback(GameCenterLoginCallback callback)
        {
        }

        #endregion
        
        [DllImport("__Internal")]
        private static extern IntPtr CaptainPlanet_Construct();

        /// <summary>
        /// String arguments are passed as IntPtr, so the caller marshals them by hand. Each pointer
        /// must stay valid for the whole call and be freed by whoever allocated it. eventsJson
        /// comes with its size in bytes as a 64-bit long, so the native signature must take a
        /// 64-bit count.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnCreate_private(IntPtr self, IntPtr clientID, IntPtr PID,
            IntPtr ggi_str, int ggi, IntPtr version, IntPtr igpCode, IntPtr GO2_initialJson, IntPtr GLOTv3_dataPath, IntPtr eventsJson, long eventsJsondataSize);

        [DllImport("__Internal")]
        private static extern void CaptainPlanet_OnDestroy_private(IntPtr self);
        /// <summary>
        /// Native bool is one byte, while default bool marshaling is a four-byte BOOL that would
        /// read three stray bytes. Every bool return, parameter and callback argument that crosses
        /// the boundary in this class needs I1 for the same reason.
        /// </summary>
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
        /// <summary>
        /// Insets is passed by value, so its fields must match the native struct in order, type and
        /// size. Any mismatch shifts every later field.
        /// </summary>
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

        /// <summary>
        /// Returning IntPtr rather than string keeps the marshaller from freeing the returned
        /// buffer, which it does for string returns. Read the result with Marshal.PtrToString*.
        /// Free it only if native hands over ownership. The other IntPtr-returning getters follow
        /// the same rule.
        /// </summary>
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
        /// <summary>
        /// Static and takes no self, so it can run before any instance is constructed. The public
        /// wrapper at 601 is static for the same reason.
        /// </summary>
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

        /// <summary>
        /// On iOS, the default Winapi convention already resolves to Cdecl. These explicitly Cdecl
        /// imports therefore behave the same as the imports without it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_Get_LoginJanusStatus(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CaptainPlanet_Get_LoginJanusStatusValue(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CaptainPlanet_Get_ConnectFederation(IntPtr self);
        /// <summary>
        /// The server timestamp is unsigned 64-bit. A value above long.MaxValue wraps negative if
        /// cast to long.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt64 CaptainPlanet_Get_ServerTimeStamp(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CaptainPlanet_IsGameCenterLoginIn(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CaptainPlanet_ShowRateUsApplePopup(IntPtr self);


        /// <summary>
        /// Each callback passed to these Register* calls must stay reachable for as long as native
        /// may invoke it. On AOT it must also wrap a static method marked MonoPInvokeCallback.
        /// Save, load, delete and user-change results all share SaveLoadCloudCallbackFunc, so a
        /// handler must not assume which operation fired it unless it is registered for only one.
        /// </summary>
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

        /// <summary>
        /// The completion delegate must stay reachable until native invokes it. A delegate created
        /// inline and dropped can be collected before the splash ends.
        /// </summary>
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

        protected virtual void ConstructNative()
        {
        }

        protected void OnCreate_private(string clientID, string PID, string ggi_str, int ggi, string version, string igpCode, string GO2_initialJson, string GLOTv3_dataPath, IntPtr eventsJson, long eventsJsondataSize)
        {
        }

        protected void OnDestroy_private()
        {
        }

        protected void InitCompliancy_private(string dataJson)
        {
        }

        protected void RegisterCompliancy_private(int age, Gender gender)
        {
        }

        protected void Init_CMP_private(bool isEnabled)
        {
        }

        protected void OnUpdate_private(double deltaT)
        {
        }

        protected void OnWillResignActive_private()
        {
        }

        protected void OnBecameActive_private()
        {
        }

        protected void OnPause_private()
        {
        }

        protected void OnResume_private()
        {
        }

        protected void OnSetDeviceResolution_private(float w, float h)
        {
        }

        protected void DispatchHestiaConfig_private(string hestiaConfig)
        {
        }

        protected void OnLanguageChanged_private(string languageCode)
        {
        }

        protected void LaunchIGP_private(int languageIndex)
        {
        }

        protected void RequestTrackingAuthorization_private()
        {
        }

        public void SetGender(Gender gender)
        {
        }

        public void ShowGameCenterAccessPoint(bool show)
        {
        }

        public void ChangeAccessPointLoc(int loc)
        {
        }

        public void GameCenter_Login()
        {
        }

        protected void ShareFile_private(IntPtr filePath, IntPtr title, IntPtr message, IntPtr description)
        {
        }

        protected void LogMessage_private(string message)
        {
        }

        public void Gaia_SetAccessTokenScope(string scope)
        {
        }

        public void Gaia_ResetSavedDataCenter()
        {
        }

        public void Gaia_SetSavedDataCenter(string dataCenter)
        {
        }

        public static void Gaia_ResetDeviceGLUID()
        {
        }

        public void SetCRMOnlineStatus(bool connected)
        {
        }

        public void InGameBrowser_RefreshUnreadNewsNumber()
        {
        }

        public void InGameBrowser_ShowCustomerCare()
        {
        }

        public void InGameBrowser_ShowCustomerCareWithBANType(BanType banType)
        {
        }

        public void InGameBrowser_OpenPage(IGB_Page page)
        {
        }

        public void InGameBrowser_OpenURL(string url)
        {
        }

        public void InGameBrowser_Close()
        {
        }

        public void InGameBrowser_Update()
        {
        }

        public void OnlineFramework_SendConnectivityEvent(OF_ConnectivityType type, OF_ConnectivityStatus status, string details)
        {
        }

        public void PrivacyPolicy_Remove()
        {
        }

        protected void RegisterEndPoint_private(string devicetoken)
        {
        }

        protected void UnRegisterEndPoint_private()
        {
        }

        public void OpenDeviceNotificationSetting()
        {
        }

        public void CMP_ShowVendors()
        {
        }

        public void CMP_SetUserAgreeToAll()
        {
        }

        public void CMP_SetUserDisagreeToAll()
        {
        }

        public void CMP_ShowPreferences()
        {
        }

        public static void TestNativeCrash()
        {
        }

        public void ShowRateUsApplePopup()
        {
        }

        public void RegisterSaveCloudCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
        }

        public void SaveCloudData(string filename, string fileData)
        {
        }

        public void RegisterLoadCloudCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
        }

        public void LoadCloudData(string filename)
        {
        }

        public void RegisterDeleteCloudCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
        }

        public void DeleteCloudData(string filename)
        {
        }

        public void RegisterUserChangesCallback(SaveLoadCloudCallbackFunc callbackFunc)
        {
        }

        public void RegisterCloudQuotaExceededCallback(CloudQuotaExceededCallbackFunc callbackFunc)
        {
        }

        public void RegisterHandleAudioIntrruption(AudioInterruptionCallbackFunc callbackFunc)
        {
        }

        public void RegisterOnApplicationBecomeActive(OnApplicationBecomeActiveCallback callbackFunc)
        {
        }

        public void ShowAppleArcadeSplashScreen(AASplashScreenCompletedCallback callbackFunc)
        {
        }

        public void StopAppleArcadeSplashScreen(bool forceSkip)
        {
        }

        protected void GO_Init_private(string initJson)
        {
        }


        /// <summary>
        /// Preserve keeps the managed linker from stripping this parameterless constructor when
        /// nothing references it statically.
        /// </summary>
        [Preserve]
        public CaptainPlanet()
        {
        }

        /// <summary>
        /// These explicit ISystem members can only be called through an ISystem reference, never on
        /// a CaptainPlanet variable.
        /// </summary>
        void ISystem.OnCreate()
        {
        }

        void ISystem.OnUpdate(double dt)
        {
        }

        void ISystem.OnDestroy()
        {
        }

        public void ReInitGaia()
        {
        }

        public void Init()
        {
        }

        /// <summary>
        /// reinit defaults to false at each call site, compiled in the same way as other optional
        /// arguments.
        /// </summary>
        public void InitOnlineLibs(bool reinit = false)
        {
        }

        public void initAfterGameCenterLogin()
        {
        }

        private void CaptainPlanet_OnGaiaInitialized(ConnectionStatus arg1, string arg2)
        {
        }

        private void CaptainPlanet_OnGameCenterLogin()
        {
        }

        public void RequestTrackingAuthorization()
        {
        }

        public void Kill()
        {
        }

        private void OnAppResumed()
        {
        }

        public void StashHestiaConfig(JObject hestiaJson)
        {
        }

        private void UpdateCanApplyStashedHestiaConfig()
        {
        }

        public void RegisterEndPoint(string devicetoken)
        {
        }

        public void OnPause()
        {
        }

        /// <summary>
        /// Default argument values are compiled into each call site. Changing "title", "message" or
        /// "description" here only affects callers once they are rebuilt.
        /// </summary>
        public void ShareFile(string filePath, string title = "title", string message = "message", string description = "description")
        {
        }

        public void IGPLaunch()
        {
        }

        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
        }

        private void InputManager_OnDeviceConnect(IInputDevice inputDevice)
        {
        }

        private void InputManager_OnDeviceDisconnected(IInputDevice inputDevice)
        {
        }

        private void Keyboard_KeyChangedEvent(Keyboard.Key key, bool isDown)
        {
        }

        private void FillGameOptionsDict()
        {
        }
        
        public bool IsNetworkAvailable { get; }

        public bool IsWifiAvailable { get; }

        public bool IsConnectedInternet { get; }

        public string DataCenter { get; }

        public GeoLocation Location { get; }

        public string Language { get; }

        public string CountryCode { get; }

        public string PandoraURL { get; }

        public string FederationURL { get; }

        public string TrackingEtsURL { get; }

        public string AnonymousCredential { get; }

        public string AnonymousPassword { get; }

        public string ShiftedAlias { get; }

        public string AccessToken { get; }

        public string FedId { get; }

        public string GDID { get; }

        public string HDIDFV { get; }

        public string GameCenterUID { get; }

        public string GameCenterPassword { get; }

        public void LogMessage(string message)
        {
        }

        public int HestiaSlot { get; }

        public bool CanApplyStashedHestiaConfig
        {
            get => canApplyStashedHestiaConfig;
            private set
            {
            }
        }

        private bool IsInitialized
        {
            set
            {
            }
        }

        private HestiaStorage HestiaStorage
        {
            set
            {
            }
        }

        public Task<bool> CompliancyInited { get; }

        IReadOnlyDictionary<string, object> IPerformanceOptionProvider.Options { get; }

        #region Events Definition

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
        /// Private event, so only code inside this class can subscribe. The same applies to
        /// OnDidomiReady.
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
        /// Public and static with the GaiaRequestAdapterCallback signature, so it can itself be the
        /// adapter target. requestHandle is opaque to managed code and must go back to native
        /// exactly as received.
        /// </summary>
        [MonoPInvokeCallback(typeof(GaiaRequestAdapterCallback))]
        public static void CompleteGaiaRequest(IntPtr gaiaRequestHandle, int responseCode, string responseStr)
        {
        }

        /// <summary>
        /// On AOT iOS, native code can only call back into static methods marked
        /// MonoPInvokeCallback. An instance method or a lambda handed to native fails at run time.
        /// Being static, these callbacks have no this, so instance state must be reached through a
        /// static path.
        /// </summary>
        [MonoPInvokeCallback(typeof(GaiaInitializedCallback))]
        private static void GaiaInitialized(ConnectionStatus configStatus, string banMessage)
        {
        }

        [MonoPInvokeCallback(typeof(GaiaFastInitializedCallback))]
        private static void GaiaFastInitialized(string federationUrl)
        {
        }

        [MonoPInvokeCallback(typeof(UserAliasAvailableCallback))]
        private static void UserAliasAvailable(string alias)
        {
        }
        #endregion GaiaPublicFunctions

        #region InGameBrowserPublicFunctions
        [MonoPInvokeCallback(typeof(IGB_UnreadNewsChangedCallback))]
        private static void IGB_UnreadNewsChanged(Int32 unreadNewsNumber)
        {
        }
        #endregion

        #region ComplianceFunctions
        /// <summary>
        /// Marshaling of errorCode and isAgeGateNeeded follows the CompliancyCallback delegate
        /// type, not this method's signature. That delegate's I1 attribute makes native pass a
        /// one-byte bool, and an attribute on this method's parameter would not change it.
        /// </summary>
        [MonoPInvokeCallback(typeof(CompliancyCallback))]
        private static void CompliancyFinishedCallback(int errorCode, bool isAgeGateNeeded)
        {
        }

        [MonoPInvokeCallback(typeof(DidomiCallback))]
        private static void DidomiSDKReadyCallback()
        {
        }

        [MonoPInvokeCallback(typeof(ATTrackingCallback))]
        private static void ATTracking(InformationTrackingStatus status)
        {
        }

        [MonoPInvokeCallback(typeof(RedirectFromPopupCallback))]
        private static void PopUps_RedirectFromPopupCallback(String action)
        {
        }

        [MonoPInvokeCallback(typeof(IGB_ErrCodeChangedCallback))]
        private static void IGB_ErrCodeChanged(Int32 errCode)
        {
        }
        #endregion

        #region CRM
        public bool HasGameConfig
        {
            get;
        }

        public JObject CrmGameConfig
        {
            set
            {
            }
        }

        private void RefreshDatabases()
        {
        }

        private void HestiaStorage_Changed(object s, EventArgs a)
        {
        }

        [MonoPInvokeCallback(typeof(AutomationEventCallback))]
        private static void OnAutomationEventCallback(string parameters)
        {
        }

        [MonoPInvokeCallback(typeof(GameCenterLoginCallback))]
        private static void OnGameCenterLoginCallback()
        {
        }
        #endregion CRM

        /// <summary>
        /// errorCode starts at 0, and the type declares no constructor that takes a code. Assign
        /// the field after construction and before throwing.
        /// </summary>
        public class CompliancyRegistrationException : Exception
        {
            public int errorCode = 0;
        }

        /// <summary>
        /// Every enum here crosses the native boundary as a 32-bit int, so each value must equal
        /// its native constant. Renumbering or reordering silently changes meaning on the other
        /// side. Total is 0 and is what default(BanType) gives.
        /// </summary>
        public enum BanType : int
        {
            Total = 0,
            Social = 1,
            JailbrokenDevice = 2,
            BannedFromEvent = 3,
        }

        /// <summary>
        /// Passed to CaptainPlanet_IsRestrictionPresent, with values running 0 to 84 without gaps.
        /// The suffixed names are distinct values, not aliases. UNKNOWN_RESTRICTION is last at 84,
        /// so inserting an entry before it would renumber it and everything after the insertion
        /// point.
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
        /// Received as an int through GaiaInitializedCallback. Success is 0, so
        /// default(ConnectionStatus) reads as Success, and an unset variable cannot be told apart
        /// from a real success.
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
        }

        /// <summary>
        /// Sent by SetGender and RegisterCompliancy and returned by
        /// CaptainPlanet_GetCompliancyGender. Unknown is 0, so default(Gender) is Unknown.
        /// </summary>
        public enum Gender : int
        {
            Unknown = 0,
            Declined = 1,
            Male = 2,
            Female = 3,
        }

        /// <summary>
        /// Passed as an int to CaptainPlanet_InGameBrowser_OpenPage, so each value must match the
        /// native page index.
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
        /// Received through ATTrackingCallback. Authorized is 0, so
        /// default(InformationTrackingStatus) reads as Authorized, and code that must tell unset
        /// from granted has to track that separately. The numbering differs from the platform's own
        /// tracking authorization status, so values taken from that API must be mapped, not cast.
        /// </summary>
        public enum InformationTrackingStatus : int
        {
            Authorized = 0,
            Denied = 1,
            NotDetermined = 2,
            Restricted = 3,
        }

        /// <summary>
        /// Sent with OF_ConnectivityType through
        /// CaptainPlanet_OnlineFramework_SendConnectivityEvent, so these values must also match
        /// native.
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
    }
}
