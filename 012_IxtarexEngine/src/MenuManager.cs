/*
 * Wraps a native menu object behind P/Invoke calls so the engine can configure it and react to its
 * events. The constructor creates the native object and publishes the instance through a static
 * property. OnCreate then initializes the native object and registers static callbacks for
 * rendering, loading, zip popping and screen connection, and each callback forwards to that
 * published instance. Every delegate handed to native code is also stored in a field, which keeps
 * it reachable for as long as native code may call it. Every native call passes the stored handle,
 * and disposal resets that handle to zero.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Lists the systems this one depends on, among them CommandPoolingSystem, whose Instance
    /// EndLoading uses to queue work.
    /// </summary>
    [DependsOnAttribute(typeof(Ixtarex.Engine.PerformanceOptionSystem))]
    [DependsOnAttribute(typeof(Ixtarex.Engine.ColladaManager))]
    [DependsOnAttribute(typeof(Ixtarex.Engine.InputManager))]
    [DependsOnAttribute(typeof(Ixtarex.Engine.GraphicsSystem))]
    [DependsOnAttribute(typeof(Ixtarex.Engine.GameDefinitionSystem)) ]
    [DependsOnAttribute(typeof(Ixtarex.Engine.CommandPoolingSystem))]
    public class MenuManager : Ixtarex.Engine.ISystem, System.IDisposable, INativeReference
    {
        #region Public Event Definitions
        /// <summary>
        /// Raised from OnScreenConnected after MGMoreGames has been told of the new state. The
        /// native screen-connected callback is the source.
        /// </summary>
        public event Action ScreenConnected;
        public event Action ScreenDisconnected;
        #endregion

        #region Global signatures

        /// <summary>
        /// "__Internal" makes the entry points resolve inside the running process rather than in a
        /// separate library. Every import takes as self the handle that MenuManager_Construct
        /// returned, and Destruct frees it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_Destruct(global::System.IntPtr self);

        /// <summary>
        /// Returns the native handle, which ConstructNative stores through InitSelf.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern System.IntPtr MenuManager_Construct();

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_Initialize_private(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_ClearFonts(global::System.IntPtr self);

        /// <summary>
        /// Both procs go to native code as function pointers, so OnCreate first stores the managed
        /// delegates in static fields to keep them alive.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetOnGameSwfRenderEventProc(global::System.IntPtr self, OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetOnGetFile_private(global::System.IntPtr self, OnGetFile onGetFile);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetOnLoading(global::System.IntPtr self, OnLoading onBeginLoading, OnLoading onEndLoading);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetGetTextureProc(global::System.IntPtr self, GetTextureProc getTextureProc);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetPushZip(global::System.IntPtr self, PushZip pushZipProc);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetPopZip(global::System.IntPtr self, PopZip popZipProc);

        /// <summary>
        /// Registered in OnCreate with the static _OnScreenConnected and _OnScreenDisconnected
        /// trampolines.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetScreenConnectionCallbacks(global::System.IntPtr self, OnScreenConnectedFunction connected, OnScreenDisconnectedFunction disconnected);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_ShowCannotGoBack(global::System.IntPtr self);

        /// <summary>
        /// U1 marshals the bool as a single byte instead of the default four-byte BOOL. The same
        /// applies to every other bool here.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool MenuManager_GetUseLowResMenu(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetUseLowResMenu(global::System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool useLowResMenu);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int MenuManager_GetGlyphTextureSize(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetGlyphTextureSize(global::System.IntPtr self, int glyphTextureSize);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern float MenuManager_GetFontScale(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetFontScale(global::System.IntPtr self, float fontScale);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool MenuManager_GetInvertAlignmentRTL(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetInvertAlignmentRTL(global::System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool invertAlignmentRTL);

        /// <summary>
        /// Takes a pointer to a native string that SetLanguage_private allocates and frees around
        /// the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_SetLanguage_private(global::System.IntPtr self, System.IntPtr language);

        /// <summary>
        /// Takes the parameters as a native string pointer and reports the result as a one-byte
        /// bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool MenuManager_SetInitializationParameters_private(global::System.IntPtr self, System.IntPtr initializationParametersStr);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool MenuManager_showPlusOneButton(global::System.IntPtr self, int size, int annotation, int left, int top);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_hidePlusOneButton(global::System.IntPtr self);

        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int MenuManager_getPlusOneButtonStatus(global::System.IntPtr self);
        #endregion

        #region Global Functions
        [Ixtarex.Util.Preserve]
        public MenuManager()
		
        {
            // The native object exists before Instance is published, and each construction
            // overwrites Instance, so the static callbacks reach the most recently constructed
            // manager.
            ConstructNative();
            Instance = this;
        }

        /// <summary>
        /// The native menus are set up and told of the static callbacks, which reach this instance.
        /// </summary>
        void ISystem.OnCreate()
        {
            // Native initialization runs first, then every callback is registered on the same
            // handle made in the constructor.
            Initialize_private();
            // The same delegate objects that are kept in the static fields are the ones passed to
            // native code, so the pointers native code holds stay valid.
            gameSwfBeforeRenderCallback = _OnGameSwfBeforeRender;
            gameSwfAfterRenderCallback = _OnGameSwfAfterRender;
            SetOnGameSwfRenderEventProc(gameSwfBeforeRenderCallback, gameSwfAfterRenderCallback);
            // Each method group makes a new delegate, and SetOnLoading keeps those delegates in
            // static fields.
            SetOnLoading(_BeginLoading, _EndLoading);
            // Only the pop callback is registered here, and popZip just lowers pushedZipCount.
            SetPopZip(popZip);
            SetScreenConnectionCallbacks(_OnScreenConnected, _OnScreenDisconnected);
        }

        void ISystem.OnUpdate(double dt)
        {
        }

        void ISystem.OnDestroy()
        {
            // Dispose raises Disposing and frees the native object. Instance is cleared only if it
            // still points here, so a manager constructed later is not unset.
            Dispose();
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// The render callbacks handed to native code, kept reachable for as long as it may call them.
        /// </summary>
        static OnGameSwfRenderProc gameSwfBeforeRenderCallback;
        static OnGameSwfRenderProc gameSwfAfterRenderCallback;

        /// <summary>
        /// Set by every constructor and read by all static callback trampolines to reach an
        /// instance method.
        /// </summary>
        static MenuManager Instance
        {
            get;
            set;
        }


        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.Engine.MenuManager.PopZip))]
        private static void popZip()
        {
            // The menus are done with the zip they asked for last.
            if (pushedZipCount > 0)
                --pushedZipCount;
        }

        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.Engine.MenuManager.OnGameSwfRenderProc))]
        private static void _OnGameSwfBeforeRender()
        {
            // Native code can call only this static method, which reaches instance state through
            // Instance.
            MenuManager.Instance.OnGameSwfBeforeRender();
        }
        
        private void OnGameSwfBeforeRender()
        {

            // With no delegate assigned, the native render event does nothing. The field is
            // protected, so a subclass sets it.
            if (null != GameSwfBeforeRenderDelegate)
            {
               
                GameSwfBeforeRenderDelegate();
            }
        }

        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.Engine.MenuManager.OnGameSwfRenderProc))]
        private static void _OnGameSwfAfterRender()
        {
            MenuManager.Instance.OnGameSwfAfterRender();
        }

        private void OnGameSwfAfterRender()
        {

            if (null != GameSwfAfterRenderDelegate)
            {

                GameSwfAfterRenderDelegate();
            }
        }


        // Redirect from native callback
        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.Engine.MenuManager.OnLoading))]
        internal static void _BeginLoading()
        {
            // Forwards to the instance, which only logs the start of loading.
            MenuManager.Instance.BeginLoading();
        }

        internal void BeginLoading()
        {
            Log.Debug("RSG", "MenuManager.BeginLoading");
        }

         // Redirect from native callback
        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.Engine.MenuManager.OnLoading))]
        internal static void _EndLoading()
        {
            MenuManager.Instance.EndLoading();
        }

        internal void EndLoading()
        {
            Log.Debug("RSG", "MenuManager.EndLoading");
			
			// Queues an "OnLoadingEnd" command tagged "[MenuManager_EndLoading]" on
			// CommandPoolingSystem, instead of doing the work inside the native callback.
			CommandPoolingSystem.Instance.AddCommand("[MenuManager_EndLoading]", "OnLoadingEnd");
        }


        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.Engine.MenuManager.OnScreenConnectedFunction))]
        internal static void _OnScreenConnected()
        {
            MenuManager.Instance.OnScreenConnected();
        }

        internal void OnScreenConnected()
        {
            Log.Debug("RSG", "MenuManager.OnScreenConnected");
			
			// The other component is notified before the managed ScreenConnected event fires.
			MGMoreGames.NotifyNativeScreenConnectionState(true);

            if (ScreenConnected != null)
                ScreenConnected();
        }
		
		 [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.Engine.MenuManager.OnScreenDisconnectedFunction))]
        internal static void _OnScreenDisconnected()
        {
            MenuManager.Instance.OnScreenDisconnected();
        }

        internal void OnScreenDisconnected()
        {
            Log.Debug("RSG", "MenuManager.OnScreenDisconnected");
			
			// Mirrors OnScreenConnected with false, then raises ScreenDisconnected if anyone
			// subscribed.
			MGMoreGames.NotifyNativeScreenConnectionState(false);

            if (ScreenDisconnected != null)
                ScreenDisconnected();
        }

        internal void SetLanguage(string language)
        {
            // Internal entry point that leaves string marshaling to SetLanguage_private.
            SetLanguage_private(language);
        }
        #endregion

        #region Object Signatures

        #region Delegates
        /// <summary>
        /// One signature serves both the before-render and the after-render callbacks.
        /// </summary>
        public delegate void OnGameSwfRenderProc();
        protected OnGameSwfRenderProc GameSwfBeforeRenderDelegate;
        public OnGameSwfRenderProc BeforeRender;

         protected OnGameSwfRenderProc GameSwfAfterRenderDelegate;
         public OnGameSwfRenderProc AfterRender;


        /// <summary>
        /// The export name is marshaled as an ANSI string, and the returned pointer goes back to
        /// native code.
        /// </summary>
        public delegate System.IntPtr GetTextureProc([MarshalAs(UnmanagedType.LPStr)] string exportName);
        protected GetTextureProc GetTextureDelegate;

        /// <summary>
        /// The bool result and the needsBuildOnWin flag each cross as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool PushZip(string relativePath, [MarshalAs(UnmanagedType.U1)] bool needsBuildOnWin);

        public delegate void PopZip();
        static PushZip pushZipDelegate;
        static PopZip popZipDelegate;

        /// <summary>
        /// Shared by every instance because it is static. It counts zips still pushed and only
        /// falls, down to zero, in popZip.
        /// </summary>
        static int pushedZipCount = 0;

        public delegate System.IntPtr OnGetFile([MarshalAs(UnmanagedType.LPStr)] string path);

        public delegate void OnLoading();
        /// <summary>
        /// Static so the registered delegates outlive any single instance while native code may
        /// still call them.
        /// </summary>
        protected static OnGetFile OnGetFileDelegate;
        protected static OnLoading OnBeginLoadingDelegate;
        protected static OnLoading OnEndLoadingDelegate;
        #endregion

        #region Screen connection
        public delegate void OnScreenConnectedFunction();
        protected static OnScreenConnectedFunction OnScreenConnectedDelegate;
        public delegate void OnScreenDisconnectedFunction();
        protected static OnScreenDisconnectedFunction OnScreenDisconnectedDelegate;
        #endregion

        #region STORAGE POINTER (new pattern)
        /// <summary>
        /// Native handle, zero when no native object is attached. CloseHandle resets it to zero.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        global::System.IntPtr self;

        [Ixtarex.Templates.TemplateIgnore(true)]
        global::System.IntPtr INativeReference.Self { get { return self; } }
        #endregion

        #region Dispose handling (new pattern)
        protected event Action Disposing;
        
        bool disposed = false;
        /// <summary>
        /// autoDestroy defaults to true. Passing false leaves the native object alone when the
        /// handle closes.
        /// </summary>
        protected void InitSelf(global::System.IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        bool autoDestroy;
        private void CloseHandle()
        {
            // Because the handle is zeroed after the first close, a second Dispose or Dispose2
            // skips the native call.
            if (self != global::System.IntPtr.Zero)
            {
                if (autoDestroy)
                {
                    // Frees the native object only when this wrapper was told it owns it.
                    MenuManager_Destruct(self);
                }

                self = global::System.IntPtr.Zero;

            }
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
            // Unlike the public Dispose, the interface path also suppresses finalization.
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            if(Disposing != null) {
                // Disposing subscribers run while the handle is still valid, before CloseHandle
                // zeroes it.
                Disposing();
            }
            CloseHandle();
        }

        protected virtual void Dispose2(bool disposing)
        {
            // Closes the handle and then marks the wrapper disposed. Through the zero check, a
            // repeat call does nothing native.
            CloseHandle();
            disposed = true;
        }
        #endregion

        /// <summary>
        /// Virtual, so an override can supply its own handle, passing it through InitSelf.
        /// </summary>
        protected virtual void ConstructNative()
        {
            InitSelf(MenuManager_Construct());
        }

        protected void Initialize_private()
        {
            MenuManager_Initialize_private(self);
        }

        public void ClearFonts()
        {
            MenuManager_ClearFonts(self);
        }

        public void SetOnGameSwfRenderEventProc(OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc)
        {
            MenuManager_SetOnGameSwfRenderEventProc(self, onGameSwfBeforeRenderProc, onGameSwfAfterRenderProc);
        }

        protected void SetOnGetFile_private(OnGetFile onGetFile)
        {
            // Stored statically before registration so the delegate native code receives stays
            // reachable.
            OnGetFileDelegate = onGetFile;
            MenuManager_SetOnGetFile_private(self, OnGetFileDelegate);
        }
        
        public void SetOnLoading(OnLoading onBeginLoading, OnLoading onEndLoading)
        {
            OnBeginLoadingDelegate = onBeginLoading;
            OnEndLoadingDelegate = onEndLoading;
            MenuManager_SetOnLoading(self, OnBeginLoadingDelegate, OnEndLoadingDelegate);
        }

        public void SetGetTextureProc(GetTextureProc getTextureProc)
        {
            // Unlike the other stored callbacks, this delegate is held in an instance field, so it
            // lives as long as this object does.
            GetTextureDelegate = getTextureProc;
            MenuManager_SetGetTextureProc(self, GetTextureDelegate);
        }

        public void SetPushZip(PushZip pushZipProc)
        {
            pushZipDelegate = pushZipProc;
            // Replaces any earlier delegate. Native code then holds a pointer to the newly stored
            // one.
            MenuManager_SetPushZip(self, pushZipDelegate);
        }

        public void SetPopZip(PopZip popZipProc)
        {
            popZipDelegate = popZipProc;
            MenuManager_SetPopZip(self, popZipDelegate);
        }

        public void SetScreenConnectionCallbacks(OnScreenConnectedFunction connected, OnScreenDisconnectedFunction disconnected)
        {
            OnScreenConnectedDelegate = connected;
            OnScreenDisconnectedDelegate = disconnected;
            MenuManager_SetScreenConnectionCallbacks(self, OnScreenConnectedDelegate, OnScreenDisconnectedDelegate);
        }

        public void ShowCannotGoBack()
        {
            MenuManager_ShowCannotGoBack(self);
        }

        public bool UseLowResMenu
        {
            // Write-only, and nothing is cached on the managed side. Each assignment goes straight
            // to the native object.
            set { MenuManager_SetUseLowResMenu(self, value); }
        }

        public int GlyphTextureSize
        {
            set { MenuManager_SetGlyphTextureSize(self, value); }
        }

        public float FontScale
        {
            set { MenuManager_SetFontScale(self, value); }
        }

        public bool InvertAlignmentRTL
        {
            set { MenuManager_SetInvertAlignmentRTL(self, value); }
        }

        protected void SetLanguage_private(string language)
        {
            // The managed string is copied to native memory, passed, and then released once the
            // call returns. The native side should therefore not keep the pointer.
            System.IntPtr languageRef = StringMarshaler.Instance.ConvertManagedToNative(language);
            MenuManager_SetLanguage_private(self, languageRef);
            StringMarshaler.Instance.CleanUpNativeData(languageRef);
        }
        
        public void hidePlusOneButton()
        {
            MenuManager_hidePlusOneButton(self);
        }
        #endregion

        /// <summary>
        /// Declared apart from the other imports but called with the same handle.
        /// </summary>
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void MenuManager_PostLocalizationChanged(global::System.IntPtr self);

        /// <summary>
        /// After the language has changed and the text fields were laid out again: the native
        /// menus follow.
        /// </summary>
        public void PostLocalizationChanged()
        {
            // Forwards to the native menus, which take the new localization into account once the
            // text fields have been laid out again.
            MenuManager_PostLocalizationChanged(self);
        }
    }
}
