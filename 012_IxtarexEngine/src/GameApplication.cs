using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using MonoTouch;
namespace Ixtarex.Engine {
	/// <summary>
	/// Managed side of a native application object reached through the self handle, which
	/// INativeReference exposes. It owns the list of worlds and the registered systems, and raises
	/// the app lifecycle events that arrive through static native callbacks.
	/// </summary>
	public class GameApplication : IDisposable, INativeReference {
	
		private static GameApplication _Instance;
	
		private World _World = null;
	
		private readonly GameSynchronizationContext gameAppContext;
	
		private readonly GameSynchronizationContext gameAppStateContext;
	
		/// <summary>
		/// The setter is private, so Instance cannot be assigned from outside this class.
		/// </summary>
		public static GameApplication Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Instance; } [MethodImpl(MethodImplOptions.NoInlining)] private set {} }
	
		public World World { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
	
		public GameSynchronizationContext Context { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public GameSynchronizationContext AppStateContext { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		/// <summary>
		/// A public field rather than a property, so callers can replace the whole list, not only
		/// its items. Handlers attached to the old list stay on the old list.
		/// </summary>
		public ObservableList<World> Worlds = new ObservableList<World>();
	
		public World GameDefinitionWorld { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public GameObject GameDefinition { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public GameObject Settings { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string RootPath { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string DataPath { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string RootPathLeaf { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public bool AllowSwapAndClearDrawDebug { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>
		/// Field initializers run on the thread that executes the constructor, so this records the
		/// thread that created the instance.
		/// </summary>
		readonly Thread _GameApplicationThread = Thread.CurrentThread;
	
		public Thread GameApplicationThread { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		static Ixtarex.Util.ThreadPool _LoadingThreadPool;
	
		/// <summary>
		/// Pairs a native handle with a thread id. Being IDisposable, it can bound a scope with a
		/// using block.
		/// </summary>
		private class AutoReleasePool : IDisposable {
			IntPtr Handle;
		
			int ThreadId;
		
			[MethodImpl(MethodImplOptions.NoInlining)] public AutoReleasePool() { }
		
			[MethodImpl(MethodImplOptions.NoInlining)] public void Dispose() { }
		}
	
		/// <summary>
		/// A private const, fixed at compile time.
		/// </summary>
		const int ThreadPoolSize = 16;
	
		internal static Ixtarex.Util.ThreadPool LoadingThreadPool { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		static bool systemsCreated = false;
	
		GameApplication.Arguments _Args = null;
	
		public GameApplication.Arguments Args { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Args; } [MethodImpl(MethodImplOptions.NoInlining)] private set {} }
	
		/// <summary>
		/// Marked Obsolete, so every use compiles with a warning.
		/// </summary>
		[Obsolete] public string GameName { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		/// <summary>
		/// Marked Obsolete as well, so every use compiles with a warning.
		/// </summary>
		[Obsolete] public string GameProfileSelector { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public event ItemEventHandler<World> WorldAdded {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
		/// <summary>
		/// Backing delegate for the WorldAdded accessors. It starts null, so it is null until a
		/// handler is added.
		/// </summary>
		ItemEventHandler<World> eWorldAdded = null;
	
		public event ItemEventHandler<World> WorldRemoved {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
		/// <summary>
		/// Backing delegate for WorldRemoved. Like eWorldAdded, it starts null.
		/// </summary>
		ItemEventHandler<World> eWorldRemoved = null;
	
		/// <summary>
		/// Launch options. Every field starts as null, false or no value, so an option that was not
		/// given reads as absent rather than as a real setting.
		/// </summary>
		public class Arguments {
			[MethodImpl(MethodImplOptions.NoInlining)] public Arguments() { }
		
			public string Level = null;
		
			public string ReplayFile = null;
		
			public string Credential = null;
		
			public string Password = null;
		
			public string DeviceId = null;
		
			public string SuperCredential = null;
		
			public string SuperPassword = null;
		
			public string ClientId = null;
		
			public string DataCenter = null;
		
			public string Country = null;
		
			public string SetupFile = null;
		
			public string BotHostName = null;
		
			public string InvalidRPCCommand = null;
		
			public string LogCategoryFilter = null;
		
			public bool LogElkEnabled = false;
		
			public bool LogElkToFile = false;
		
			public bool LogElkDontUsePrefix = false;
		
			public bool LogSyslogDisabled = false;
		
			public string GameAssembliesFile = null;
		
			public bool Server = false;
		
			public string Slot = null;
		
			public string Revision = null;
		
			public string ServerType = null;
		
			public bool Headless = false;
		
			public bool AutoMake = false;
		
			public bool ListFileOpen = false;
		
			public bool Tunneling = false;
		
			public string RemoteIp = null;
		
			public string GSRemoteIp = null;
		
			public bool AutomatedTests = false;
		
			/// <summary>
			/// Nullable, so a port that was not given differs from an explicit 0.
			/// </summary>
			public int? AutomatedTestsPort = null;
		
			public bool MemoryMonitor = false;
		
			public bool AllowP2P = false;
		
			public bool DisableLogFileMemberLine = false;
		
			public string EnvironmentSwitcherUrl = null;
		
			/// <summary>
			/// Null means no port was passed, which is not the same as port 0.
			/// </summary>
			public int? Port = null;
		
			public int? GSPort = null;
		
			public string Automatcher = null;
		
			public string UnixDomainSocketPath = null;
		
			public bool Offline = false;
		
			public bool DemoMode = false;
		
			public string[] Args = null;
		
			public string Path { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		
			public bool SimulateAnubisSlots = false;
		
			public bool StartTalrolinProfiler = false;
		
			public bool NoXtra = false;
		
			public string Features = null;
		
			public bool PerformIapCheck = false;
		
			public bool EnableFileListing = false;
		
			public string DataPaths = null;
		
			public bool DisableTimeout = false;
		
			public bool CompileAssemblies = false;
		}
	
		/// <summary>
		/// Crash logging is off until EnableCrashesLog is set.
		/// </summary>
		bool _EnableCrashesLog = false;
	
		/// <summary>
		/// Per-process folder under the temp directory. For example, temp path "/tmp/" and domain
		/// name "Game.exe" give "/tmp/Game.exe".
		/// </summary>
		string _CrashesLogDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.AppDomain.CurrentDomain.FriendlyName);
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(Logger.LogFunction))]
		private static void NativeLog(Logger.LogLevel logLevel, string category, string log) { }
		/// <summary>
		/// Held statically for the same reason as the other callback delegates: native code keeps
		/// only the pointer.
		/// </summary>
		static readonly Logger.LogFunction NativeLogDelegate = NativeLog;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Destroy() { }
	
		bool disposed = false;
	
		/// <summary>
		/// "__Internal" binds to symbols linked into the app binary itself rather than a separately
		/// loaded library, as Mono does for statically linked native code. Cdecl has to match how
		/// each export was compiled, or the stack is left unbalanced on platforms where conventions
		/// differ.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_Destruct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_Destruct(IntPtr self);
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameApplication_Disposing() { }
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetDenormalFlushToZero", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetDenormalFlushToZero();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameApplication_DataChanged(object sender, GameApplication.DataChangedEventArgs e) { }
	
		/// <summary>
		/// Hands every lifecycle and update callback to native code in one call and returns the
		/// native handle. Native code keeps only the function pointers, so each delegate passed
		/// needs a managed reference that lives at least as long as the native object, like the
		/// static fields in this class.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_Construct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_Construct(GameApplication.UpdateAppStateFunction UpdateAppState, GameApplication.UpdateWorldsFunction Update, GameApplication.AppMinimizedFunction appMinimizedFunction, GameApplication.AppResumedFunction appResumedFunction, GameApplication.AppFocusLostFunction appFocusLostFunction, GameApplication.AppFocusGainedFunction appFocusGainedFunction, GameApplication.AppWillCreateSurfaceFunction appWillCreateSurfaceFunction, GameApplication.AppSurfaceCreatedFunction appSurfaceCreatedFunction, GameApplication.AudioDeviceChangedFunction audioDeviceChangedFunction);
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private GameApplication(Arguments arguments) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) { }
	
		public bool EnableCrashesLog { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		private string CrashesLogDir { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void World_PlayModeChanged(object sender, PlayModeChangedEventArgs e) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateFramerateLimit() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worlds_ItemAdded(IndexedListItemArgs<World> e) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worlds_ItemRemoved(IndexedListItemArgs<World> e) { }
	
		/// <summary>
		/// Native code calls this through a plain function pointer, so it is static and carries
		/// MonoPInvokeCallback, which ahead-of-time compiled Mono needs to emit a native entry
		/// point. Instance methods cannot be passed this way.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.UpdateAppStateFunction))]
		private static void _UpdateAppState() { }
		/// <summary>
		/// Kept in a static readonly field so the delegate handed to native code stays reachable
		/// for the whole process. If it were collected, native code would call through a dangling
		/// function pointer.
		/// </summary>
		static readonly GameApplication.UpdateAppStateFunction _UpdateAppStateDelegate = _UpdateAppState;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAppState() { }
	
		/// <summary>
		/// Unlike the other callback delegates this one is neither readonly nor set here. Whatever
		/// gets assigned has to stay in this field as long as native code may call it, or the
		/// collector can reclaim it.
		/// </summary>
		static GameApplication.UpdateWorldsFunction _UpdateWorldsDelegate;
	
		double totalTime = 0;
	
		double time = 0;
	
		/// <summary>
		/// Keeps DataChanged handlers in its own collection type rather than a plain multicast
		/// field.
		/// </summary>
		IndexedMulticastDelegate<DataChangedDelegate> dataChanged = new IndexedMulticastDelegate<DataChangedDelegate>();
	
		public event DataChangedDelegate DataChanged {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		public bool SupportsDataChanged { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		/// <summary>
		/// Nullable, so null stays distinct from both true and false.
		/// </summary>
		bool? supportsDataChanged = null;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDataChanged(string filePath) { }
	
		/// <summary>
		/// A List keeps duplicates, so a path added twice is held twice.
		/// </summary>
		List<string> fileChangesToIgnore = new List<string>();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IgnoreFileChangeOnce(string filePath) { }
	
		/// <summary>
		/// Volatile, so a write on one thread becomes visible to reads on another without a lock.
		/// It makes no read-then-write sequence atomic.
		/// </summary>
		private volatile bool interrupted = false;
	
		public bool Interrupted { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		public class DataChangedEventArgs : EventArgs {
			string _FilePath;
		
			public string FilePath {
				[MethodImpl(MethodImplOptions.NoInlining)] get { return _FilePath; }
				[MethodImpl(MethodImplOptions.NoInlining)] private set { }
			}
		
			[MethodImpl(MethodImplOptions.NoInlining)] public DataChangedEventArgs(string filePath) { }
		}
	
		bool suspendUpdateInBackground = false;
	
		System.Action _AppMinimized;
	
		public event System.Action AppMinimized {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppMinimizedFunction))]
		private static void _OnAppMinimized() { }
		/// <summary>
		/// Static readonly so the pointer given to native code stays valid for the life of the
		/// process.
		/// </summary>
		static readonly GameApplication.AppMinimizedFunction _AppMinimizedDelegate = _OnAppMinimized;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppMinimized() { }
	
		System.Action _AppResumed;
	
		public event System.Action AppResumed {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppResumedFunction))]
		private static void _OnAppResumed() { }
		static readonly GameApplication.AppResumedFunction _OnAppResumedDelegate = _OnAppResumed;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppResumed() { }
	
		System.Action _AppFocusLost;
	
		public event System.Action AppFocusLost {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAppFocusLost() { }
		static readonly GameApplication.AppFocusLostFunction _OnAppFocusLostDelegate = _OnAppFocusLost;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppFocusLost() { }
	
		System.Action _AppFocusGained;
	
		public event System.Action AppFocusGained {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppFocusGainedFunction))]
		private static void _OnAppFocusGained() { }
		static readonly GameApplication.AppFocusGainedFunction _OnAppFocusGainedDelegate = _OnAppFocusGained;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppFocusGained() { }
	
		System.Action _AppWillCreateSurface;
	
		public event System.Action AppWillCreateSurface {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAppWillCreateSurface() { }
		static readonly GameApplication.AppWillCreateSurfaceFunction _OnAppWillCreateSurfacetDelegate = _OnAppWillCreateSurface;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppWillCreateSurface() { }
	
		System.Action _AppSurfaceCreated;
	
		public event System.Action AppSurfaceCreated {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAppSurfaceCreated() { }
		static readonly GameApplication.AppSurfaceCreatedFunction _OnAppSurfaceCreatedDelegate = _OnAppSurfaceCreated;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppSurfaceCreated() { }
	
		System.Action _AudioDeviceChangedCreated;
	
		public event System.Action AudioDeviceChangedCreated {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAudioDeviceChangedCreated() { }
		static readonly GameApplication.AudioDeviceChangedFunction _OnAudioDeviceChangedCreatedDelegate = _OnAudioDeviceChangedCreated;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAudioDeviceChangedCreated() { }
	
		/// <summary>
		/// The argument goes out as one byte for the same reason the getter reads one.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_SetRenderThreadEnabled", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetRenderThreadEnabled([MarshalAs(UnmanagedType.U1)] bool value);
	
		/// <summary>
		/// Returned as one byte to match a native bool. The default four-byte marshalling would
		/// read bytes the native side never wrote.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_GetRenderThreadEnabled", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameApplication_GetRenderThreadEnabled();
	
		private event System.Action nativeTaskAdded;
	
		public event System.Action NativeTaskAdded {
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(GameApplication.AppFocusGainedFunction))]
		private static void _SignalTask() { }
		/// <summary>
		/// Kept alive statically because it is handed to native code through
		/// GameApplication_SetSignalTask_private.
		/// </summary>
		static readonly GameApplication.SignalTaskFunction _SignalTaskDelegate = _SignalTask;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SignalTask() { }
	
		GameDefinitionComponent defs = null;
	
		public GameDefinitionComponent Defs { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string AndroidHDIDFV { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string AndroidUDID { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string AndroidUID { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string BundleId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string ClientId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string DlcSlot { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public Culture Culture { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string Device { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string ExpandedLanguageCode { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		string _FacebookId = null;
	
		public string Facebook { [MethodImpl(MethodImplOptions.NoInlining)] get { return _FacebookId; } [MethodImpl(MethodImplOptions.NoInlining)] internal set {} }
	
		public string Firmware { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string Game { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		string _GameApiId = null;
	
		public string GameApi { [MethodImpl(MethodImplOptions.NoInlining)] get { return _GameApiId; } [MethodImpl(MethodImplOptions.NoInlining)] internal set {} }
	
		string _GameCenterId = null;
	
		public string GameCenter { [MethodImpl(MethodImplOptions.NoInlining)] get { return _GameCenterId; } [MethodImpl(MethodImplOptions.NoInlining)] internal set {} }
	
		public string GameCode { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		string _GameCircleId = null;
	
		public string GameCircle { [MethodImpl(MethodImplOptions.NoInlining)] get { return _GameCircleId; } [MethodImpl(MethodImplOptions.NoInlining)] internal set {} }
	
		string _MsnId = null;
	
		public string Msn { [MethodImpl(MethodImplOptions.NoInlining)] get { return _MsnId; } [MethodImpl(MethodImplOptions.NoInlining)] internal set {} }
	
		public string GGI { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string TalrolinInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		string _GLLive = null;
	
		public string GLLive { [MethodImpl(MethodImplOptions.NoInlining)] get { return _GLLive; } [MethodImpl(MethodImplOptions.NoInlining)] internal set {} }
	
		public string Idfa { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public bool IdfaOptout { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string Idfv { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string InstallDate { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string LanguageCode { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public int LanguageIndex { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string OfflineLaunches { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string Operator { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string Pid { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string Revision { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string Version { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		Ixtarex.Util.GitVersion engineVersion;
	
		public Ixtarex.Util.GitVersion EngineVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveUnusedGlitchResources(GlitchRemoveUnusedFilter filter) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CommitRenderWarmup() { }
	
		public int SkipRenderFrames { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		private readonly GameSynchronizationContext renderContext;
	
		public GameSynchronizationContext RenderContext { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		[DllImport("__Internal", EntryPoint = "GameApplication_Destroy_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_Destroy_private(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_IsNullDriver", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameApplication_IsNullDriver(IntPtr self);
	
		/// <summary>
		/// The enum crosses by value. Its underlying type and numeric values have to match the
		/// native enum.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_SetPlayMode_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetPlayMode_private(IntPtr self, Ixtarex.Engine.PlayMode value);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetPlayMode", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Ixtarex.Engine.PlayMode GameApplication_GetPlayMode(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetFramerateLimit", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetFramerateLimit(IntPtr self, float value);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetFramerateLimit", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float GameApplication_GetFramerateLimit(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetFrameCounter", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameApplication_GetFrameCounter(IntPtr self);
	
		/// <summary>
		/// The callback is stored natively as a pointer, so the delegate passed here needs a
		/// managed reference that outlives it.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_SetSignalTask_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetSignalTask_private(IntPtr self, GameApplication.SignalTaskFunction callback);
	
		/// <summary>
		/// Returns a raw pointer that the caller converts to a string itself.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_GetCurrentPlatform", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_GetCurrentPlatform(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_RemoveUnusedGlitchResources_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_RemoveUnusedGlitchResources_private(IntPtr self, uint flags);
	
		/// <summary>
		/// time is a double, matching the frame times passed to UpdateWorldsFunction.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_ConsumeNativeTasks", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameApplication_ConsumeNativeTasks(IntPtr self, double time);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_ConsumeNativeTasks0", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameApplication_ConsumeNativeTasks0(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_CanConsumeNativeTasks", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameApplication_CanConsumeNativeTasks(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_UpdateScreenCaptureGlobalParameter", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_UpdateScreenCaptureGlobalParameter(IntPtr self, IntPtr screenCaptureTextureHandle);
	
		/// <summary>
		/// PlatformId is read as its underlying integer, so both sides must agree on its size and
		/// values.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_GetPlatformId", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern PlatformId GameApplication_GetPlatformId(IntPtr self);
	
		/// <summary>
		/// FrameStats comes back by value across the native boundary, so its managed field layout
		/// has to match the native struct exactly. Adding or reordering fields on one side alone
		/// corrupts every value read.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_SwapBuffers", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern FrameStats GameApplication_SwapBuffers(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GrabGraphicsContext", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_GrabGraphicsContext(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_BeginRenderFrame", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_BeginRenderFrame(IntPtr self);
	
		/// <summary>
		/// The begin-frame time crosses as a double, the same type the update callbacks receive.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_LimitFramerate", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_LimitFramerate(IntPtr self, double beginFrameTime);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_EndRenderFrame", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_EndRenderFrame(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_ReleaseGraphicsContext", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_ReleaseGraphicsContext(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetFrameStats", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern FrameStats GameApplication_GetFrameStats(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetActiveWorld", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetActiveWorld(IntPtr self, IntPtr world);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetActiveWorld", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_GetActiveWorld(IntPtr self);
	
		/// <summary>
		/// Returned by value, so Profiler.SceneStats has to keep the same layout as its native
		/// counterpart.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_UpdateSceneStats", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Profiler.SceneStats GameApplication_UpdateSceneStats(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetScreenScale", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetScreenScale(IntPtr self, float value);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetVsync", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetVsync(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetMinNumGlitchCPUThreads", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetMinNumGlitchCPUThreads(IntPtr self, int numThreads);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_AddSystem_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_AddSystem_private(IntPtr self, IntPtr system);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_RemoveSystem_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_RemoveSystem_private(IntPtr self, IntPtr system);
	
		/// <summary>
		/// Both render thread mode fields start as None.
		/// </summary>
		RenderThreadMode currentRenderThreadMode = RenderThreadMode.None;
	
		RenderThreadMode renderThreadMode = RenderThreadMode.None;
	
		public RenderThreadMode RenderThreadMode { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		RenderThread renderThread = null;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopRenderThread() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyRenderThreadMode() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Render(double frameTime) { }
	
		/// <summary>
		/// Starts unsignalled. The second argument is the spin count, so a waiter spins twice
		/// before it blocks.
		/// </summary>
		ManualResetEventSlim renderSignal = new ManualResetEventSlim(false, 2);
	
		/// <summary>
		/// Returns an opaque native handle. Only native code gives it meaning.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_CreateAutoReleasePool", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_CreateAutoReleasePool();
	
		[DllImport("__Internal", EntryPoint = "GameApplication_ReleaseAutoReleasePool", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_ReleaseAutoReleasePool(IntPtr handle);
		int _SkipFrameNumber = 0;
	
		GameApplication.AutoReleasePool autoReleasePool = null;
	
		System.Threading.Tasks.Task renderTask = null;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateSystems() { }
	
		List<Type> systemsToAdd = new List<Type>();
	
		List<Type> systemsToCreate = new List<Type>();
	
		bool addingSystems = false;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSystems(double dt) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CreatePendingSystems() { }
	
		List<Type> systemsToRemove = new List<Type>();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DestroyPendingSystems() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DestroySystems() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSystem<T>() where T : ISystem { }
	
		/// <summary>
		/// Unlike AddSystem&lt;T&gt;, this overload has no compile-time check that the type
		/// implements ISystem.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSystem(Type type) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveSystem<T>() where T : ISystem { }
	
		List<ISystem> systems = new List<ISystem>();
	
		/// <summary>
		/// A concurrent dictionary allows lookups and inserts from several threads without an
		/// outside lock. The plain lists around it give no such guarantee and need their own
		/// synchronisation if touched off-thread.
		/// </summary>
		System.Collections.Concurrent.ConcurrentDictionary<Type, ISystem> systemMap = new System.Collections.Concurrent.ConcurrentDictionary<Type, ISystem>();
	
		/// <summary>
		/// Each entry pairs two system types. A List does not reject duplicates, so the same pair
		/// can be stored more than once.
		/// </summary>
		List<(Type, Type)> dependencyEdges = new List<(Type, Type)>();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CacheDependencies(Type t) { }
	
		[TemplateIgnore(true)]
		IntPtr self;
	
		bool autoDestroy;
	
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }
	
		protected event System.Action Disposing;
	
		/// <summary>
		/// autoDestroy is true when the caller omits it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() { }
	
		/// <summary>
		/// Explicit interface implementation next to the public Dispose(). Code holding an
		/// IDisposable reference reaches this one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() { }
	
		/// <summary>
		/// Virtual, so derived types can extend cleanup. The disposed field is there so repeated
		/// calls can be told apart from the first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) { }
	
		/// <summary>
		/// Flush-to-zero makes the floating-point unit treat denormal results as zero. This trades
		/// precision very close to zero for avoiding slow denormal arithmetic.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDenormalFlushToZero() { }
	
		/// <summary>
		/// Receives the same set of callbacks as GameApplication_Construct. The same rule about
		/// keeping each delegate referenced applies to any override.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(GameApplication.UpdateAppStateFunction UpdateAppState, GameApplication.UpdateWorldsFunction Update, GameApplication.AppMinimizedFunction appMinimizedFunction, GameApplication.AppResumedFunction appResumedFunction, GameApplication.AppFocusLostFunction appFocusLostFunction, GameApplication.AppFocusGainedFunction appFocusGainedFunction, GameApplication.AppWillCreateSurfaceFunction appWillCreateSurfaceFunction, GameApplication.AppSurfaceCreatedFunction appSurfaceCreatedFunction, GameApplication.AudioDeviceChangedFunction audioDeviceChangedFunction) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Destroy_private() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPlayMode_private(PlayMode value) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetSignalTask_private(GameApplication.SignalTaskFunction callback) { }
	
		/// <summary>
		/// Takes the filter as a raw uint, while the public RemoveUnusedGlitchResources takes a
		/// typed GlitchRemoveUnusedFilter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveUnusedGlitchResources_private(uint flags) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateScreenCaptureGlobalParameter(IntPtr screenCaptureTextureHandle) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GrabGraphicsContext() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginRenderFrame() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LimitFramerate(double beginFrameTime) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndRenderFrame() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReleaseGraphicsContext() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetScreenScale(float value) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVsync([MarshalAs(UnmanagedType.U1)] bool value) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMinNumGlitchCPUThreads(int numThreads) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddSystem_private(IntPtr system) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveSystem_private(IntPtr system) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReleaseAutoReleasePool(IntPtr handle) { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void LoadingThreadPoolInitialization_private() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void LoadingThreadPoolTermination_private() { }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPropertyInt(string keyProperty, string nameProperty, int value) { }
	
		public float FramerateLimit { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		public int FrameCounter { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public string CurrentPlatform { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public PlatformId PlatformId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public FrameStats FrameStats { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public IntPtr ActiveWorld { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		public static bool RenderThreadEnabled { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	
		public string RenderResolution { [MethodImpl(MethodImplOptions.NoInlining)] get; }
	
		public delegate void SignalTaskFunction();
	
		public delegate void AppMinimizedFunction();
	
		public delegate void AppResumedFunction();
	
		public delegate void AppFocusLostFunction();
	
		public delegate void AppFocusGainedFunction();
	
		public delegate void AppWillCreateSurfaceFunction();
	
		public delegate void AppSurfaceCreatedFunction();
	
		public delegate void AudioDeviceChangedFunction();
	
		public delegate void UpdateAppStateFunction();
	
		/// <summary>
		/// U1 makes the result a single byte. Without it a bool in a delegate marshals as a
		/// four-byte value, which does not match a one-byte native bool.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool UpdateWorldsFunction(double frameTime, double dt);
	
		public delegate void DataChangedDelegate(object sender, DataChangedEventArgs e);
		[DllImport("__Internal", EntryPoint = "GameApplication_LoadingThreadPoolInitialization_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_LoadingThreadPoolInitialization_private();
	
		[DllImport("__Internal", EntryPoint = "GameApplication_LoadingThreadPoolTermination_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_LoadingThreadPoolTermination_private();
	
		/// <summary>
		/// Both strings cross as raw pointers, so the caller converts them to native memory and
		/// frees that memory afterwards. Unlike SetPropertyInt, this takes no managed strings.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_GetPropertyInt", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameApplication_GetPropertyInt(IntPtr keyProperty, IntPtr nameProperty, int intDefault);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetPropertyInt", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetPropertyInt(IntPtr keyProperty, IntPtr nameProperty, int value);
	
		/// <summary>
		/// Returns a raw pointer, not a string. The caller has to convert it, and the signature
		/// says nothing about who frees it.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_GetRenderResolution", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_GetRenderResolution(IntPtr self);
	}
}
