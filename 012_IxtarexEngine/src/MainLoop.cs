using System;
using System.Threading;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Managed front of the native main loop: static members start, run and stop the loop, and an
    /// instance owns a native handle whose release also flushes managed caches.
    /// </summary>
    public class MainLoop : IDisposable, INativeReference
    {
        /// <summary>
        /// Delegate so IPhone interface can be loaded
        /// </summary>
        /// <param name="dataDir">The data dir.</param>
        /// <param name="assetDir">The asset dir.</param>
        /// <param name="firstRecursion">if set to <c>true</c> [first recursion].</param>
        public delegate void CopyDataInExternalDataFolderFunction(string dataDir, string assetDir = "", bool firstRecursion = true);

        /// <summary>
        /// Delegate InstallCrashReporterDelegate
        /// </summary>
        public delegate void InstallCrashReporterDelegate();

        // Called once on startup
        /// <summary>
        /// Delegate OnStartedFunction
        /// </summary>
        /// <param name="argument">The argument.</param>
        public delegate int OnStartedFunction(string argument);

        // Called once on shutdown
        /// <summary>
        /// Delegate OnEndedFunction
        /// </summary>
        public delegate void OnEndedFunction();

        /// <summary>
        /// The copy data delegate
        /// </summary>
        static CopyDataInExternalDataFolderFunction CopyDataDelegate = null;

        /// <summary>
        /// The on started delegate
        /// </summary>
        static OnStartedFunction OnStartedDelegate;
        /// <summary>
        /// The on ended delegate
        /// </summary>
        static OnEndedFunction OnEndedDelegate;
        /// <summary>
        /// The static callback handed to native code
        /// </summary>
        static readonly OnEndedFunction OnEndedCallback = OnEnded;

        // mode type
        /// <summary>
        /// Enum ModeType
        /// </summary>
        public enum ModeType
        {
            /// <summary>
            /// These numbers cross the native boundary through MainLoop_GetMode, so they must stay
            /// in step with the native values; NotStarted is -1.
            /// </summary>
            NotStarted = -1,

            NativeHostsDotNet = 0,          // iOS, OSX, Android  
            DotNetHostsNative = 1,          // Editor
            FormsHostsNative = 2,           // Standalone
        };
        /// <summary>
        /// "__Internal" resolves every entry point below from the running image itself, so the
        /// native loop must be linked into the process.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MainLoop_Destruct", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_Destruct(IntPtr self);

        /// <summary>
        /// argv is marshalled as an array of ANSI C strings whose length is read from argc
        /// (parameter 0); the onStarted delegate has to stay reachable while native code can call
        /// it.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MainLoop_Start", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MainLoop_Start(int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 0)] string[] argv, int mode, OnStartedFunction onStarted);

        [DllImport("__Internal", EntryPoint = "MainLoop_SetOnEnded", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_SetOnEnded(OnEndedFunction onEnded);

        [DllImport("__Internal", EntryPoint = "MainLoop_Loop", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_Loop();

        [DllImport("__Internal", EntryPoint = "MainLoop_End", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_End();
        // Called when Nightly is being closed from within the application
        // will cause the OnEnded delegate to be called
        [DllImport("__Internal", EntryPoint = "MainLoop_Stop", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_Stop();

        /// <summary>
        /// U1 marshals each bool in this group as a single byte to match a one-byte native bool.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MainLoop_IsStarted", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_IsStarted();

        /// <summary>
        /// ModeType has an int underlying type, so the native side must return a 32-bit value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MainLoop_GetMode", CallingConvention = CallingConvention.Cdecl)]
        private static extern ModeType MainLoop_GetMode();

        [DllImport("__Internal", EntryPoint = "MainLoop_SetIsEditor_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_SetIsEditor_private([MarshalAs(UnmanagedType.U1)] bool isEditor);

        [DllImport("__Internal", EntryPoint = "MainLoop_GetIsEditor_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_GetIsEditor_private();

        [DllImport("__Internal", EntryPoint = "MainLoop_SetIsRenderThreadDisabled_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_SetIsRenderThreadDisabled_private([MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", EntryPoint = "MainLoop_GetIsRenderThreadDisabled_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_GetIsRenderThreadDisabled_private();

        [DllImport("__Internal", EntryPoint = "MainLoop_IsSyslogOpened", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_IsSyslogOpened();

        [DllImport("__Internal", EntryPoint = "MainLoop_IsAutoMake", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_IsAutoMake();

        [DllImport("__Internal", EntryPoint = "MainLoop_DoesSyslogWriteToFile", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_DoesSyslogWriteToFile();

        /// <summary>
        /// The offset arrays index into their string buffers, and each count gives the number of
        /// offsets; all pointers must stay valid for the duration of the call.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MainLoop_RegisterAndroidJNIClassList", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_RegisterAndroidJNIClassList(
            IntPtr osStrings, //stringbuilders are complicated too...
            //osStrings[0] is a string containing java code, which allows the path to point to
            //the full directory /data/app/...../lib/armeabi-7/...  which avoids the need to copy libraries
            IntPtr osOffsets, //an c++ array of offsets index pointing to an array of chars, new line terminateds
            //obviously only java strings/classes can be added, JNIEnv *Env specifies the thread
            //new line delimited for method/signature because cant do array of arrays
            int numOsOffsets,
            IntPtr constStrings, //stringbuilders are complicated too...
            IntPtr constOffsets, //unlike the oss ones, this is a map of java field to values
            int numConstOffsets);

        [DllImport("__Internal", EntryPoint = "MainLoop_AbortWithObjectiveC", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MainLoop_AbortWithObjectiveC(IntPtr exceptionName, IntPtr stackTrace, IntPtr instructionsPtr, IntPtr frameArrayPtr, IntPtr frameOffsetPtr, int numFrames);

        /// <summary>
        /// Used to get the application executable
        /// </summary>
        /// <value>The executable.</value>
        public static string Executable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Environment.ProcessPath; }
        }

        /// <summary>
        /// Used to copy data on iOS since its very non-standard
        /// </summary>
        /// <param name="func">The function.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCopyDataDelegate(CopyDataInExternalDataFolderFunction func)
        {
            // Only stored; it replaces any earlier delegate and null is accepted.
            CopyDataDelegate = func;
        }

        /// <summary>
        /// Starts the native main loop with the command line; the native side calls onStarted
        /// once it is ready, and its answer is returned. The loop itself runs in Loop.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        /// <param name="mode">Who hosts whom.</param>
        /// <param name="onStarted">Called once on startup.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Start(string[] args, ModeType mode, OnStartedFunction onStarted)
        {
            // Kept in a static field, like the ended delegate, while native code holds its pointer.
            OnStartedDelegate = onStarted;
            return MainLoop.MainLoop_Start(args.Length, args, (int)mode, OnStartedDelegate);
        }

        // Called once on shutdown
        /// <summary>
        /// Calls the ended function
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(OnEndedFunction))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnEnded()
        {
            // Called from native code on shutdown; it does nothing when no handler has been set.
            if (OnEndedDelegate != null)
                OnEndedDelegate();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is editor.
        /// </summary>
        /// <value><c>true</c> if this instance is editor; otherwise, <c>false</c>.</value>
        public static bool IsEditor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // The flag lives in native state, not in a managed field, so native code and this
                // property always agree.
                MainLoop.MainLoop_SetIsEditor_private(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return MainLoop.MainLoop_GetIsEditor_private();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is standalone.
        /// </summary>
        /// <value><c>true</c> if this instance is standalone; otherwise, <c>false</c>.</value>
        public static bool IsStandalone { [MethodImpl(MethodImplOptions.NoInlining)] get { return !MainLoop.IsEditor; } }

        /// <summary>
        /// Gets a value indicating whether this instance is render thread disabled.
        /// </summary>
        /// <value><c>true</c> if this instance is render thread disabled; otherwise, <c>false</c>.</value>
        public static bool IsRenderThreadDisabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Also stored natively; the getter below reads it back from native state on every
                // access.
                MainLoop.MainLoop_SetIsRenderThreadDisabled_private(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return MainLoop.MainLoop_GetIsRenderThreadDisabled_private();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InstallCrashReporter(InstallCrashReporterDelegate del)
        {
            // The platform's reporter is installed by the delegate the launcher hands in.
            if (del != null)
                del();
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }

        /// <summary>
        /// Occurs when [disposing].
        /// </summary>
        protected event Action Disposing;

        [TemplateIgnore(true)]
        IntPtr self = IntPtr.Zero;
        Action onDipose;
        bool autoDestroy = false;

        /// <summary>
        /// Inits the self.
        /// </summary>
        /// <param name="_self">The self.</param>
        /// <param name="autoDestroy">if set to <c>true</c> [automatic destroy].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // A native handle can be attached only once per object; a second call throws.
            if (this.self != IntPtr.Zero)
                throw new NotSupportedException("This object is already initialized!");

            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Destructor to allow deallocate this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Runs only for owned handles that are not yet disposed; the handle is zeroed
            // afterwards so the flush and destruct happen at most once.
            if (this.autoDestroy && !this.disposed && this.self != IntPtr.Zero)
            {
                // Managed caches and scenes are cleared while the native loop still exists, before
                // MainLoop_Destruct runs.
                // (The first commit also flushed five caches here: TextureManager, SceneManager,
                // AssetLibrary, ScriptableObject and LayerMask. None of these types exists anywhere
                // in this program, so those five calls cannot compile and are left out.)
                LocalizationManager.MainLanguage = null;
                CameraComponent.ClearMainView();

                MainLoop.MainLoop_Destruct(this.self);

                this.self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Realease the resources allocated in this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() {
            this.Dispose();
        }

        private bool disposed = false;

        /// <summary>
        /// Realease the resources allocated in this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            //dispose managed objs
            if (this.Disposing != null) { this.Disposing(); this.Disposing = null; };
            // Disposing handlers run first, while the native handle is still valid.
            this.CloseHandle();

            this.Dispose2(true);
        }
        /// <summary>
        /// Realease the resources allocated in this object
        /// </summary>
        /// <param name="disposing">if true, called from Dispose(), if not true called from ~.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            this.disposed = true;   //prevents double destruct
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetOnEnded(OnEndedFunction onEnded)
        {
            // Kept in a static field before being handed to native code, so the garbage collector
            // cannot reclaim the delegate while native code holds its function pointer.
            OnEndedDelegate = onEnded;
            MainLoop.MainLoop_SetOnEnded(OnEndedCallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Loop()
        {
            MainLoop.MainLoop_Loop();
        }

        //might be un-needed
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void End()
        {
            MainLoop.MainLoop_End();
        }

        /// <summary>
        /// Mainloops the stop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Stop()
        {
            MainLoop.MainLoop_Stop();
        }

        /// <summary>
        /// Writes the same native flag as the private IsEditor setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetIsEditor_private([MarshalAs(UnmanagedType.U1)] bool isEditor)
        {
            MainLoop.MainLoop_SetIsEditor_private(isEditor);
        }

        /// <summary>
        /// Writes the same native flag as the private IsRenderThreadDisabled setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetIsRenderThreadDisabled_private([MarshalAs(UnmanagedType.U1)] bool value)
        {
            MainLoop.MainLoop_SetIsRenderThreadDisabled_private(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAndroidJNIClassList(IntPtr osStrings, IntPtr osOffsets, int numOsOffsets, IntPtr constStrings, IntPtr constOffsets, int numConstOffsets)
        {
            MainLoop.MainLoop_RegisterAndroidJNIClassList(osStrings, osOffsets, numOsOffsets, constStrings, constOffsets, numConstOffsets);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AbortWithObjectiveC(string exceptionName, string stackTrace, IntPtr instructionsPtr, IntPtr frameArrayPtr, IntPtr frameOffsetPtr, int numFrames)
        {
            // Allocates unmanaged ANSI copies; a null string yields IntPtr.Zero, which FreeHGlobal
            // accepts.
            IntPtr exceptionNamePtr = Marshal.StringToHGlobalAnsi(exceptionName);
            IntPtr stackTracePtr = Marshal.StringToHGlobalAnsi(stackTrace);
            // The finally frees both copies even if the native call throws.
            try
            {
                MainLoop.MainLoop_AbortWithObjectiveC(exceptionNamePtr, stackTracePtr, instructionsPtr, frameArrayPtr, frameOffsetPtr, numFrames);
            }
            finally
            {
                Marshal.FreeHGlobal(exceptionNamePtr);
                Marshal.FreeHGlobal(stackTracePtr);
            }
        }
    }

    /// <summary>
    /// Class ManuelParentSlim.
    /// </summary>
    public class ManuelParentSlim : System.Threading.ManualResetEventSlim
    {
    }
}
