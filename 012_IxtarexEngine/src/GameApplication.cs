/*
 * Runs the managed side of a native game loop. One GameApplication at a time builds its native
 * counterpart, hands it static callback delegates, and is driven by them from then on. On each
 * call to _UpdateWorlds it runs posted work, creates, updates and destroys pending systems,
 * creates the main world once the game definition is loaded, updates the worlds and renders them.
 * Systems are kept by type, created after the systems their DependsOn attributes name, and
 * destroyed in reverse order. Dispose first runs the Disposing handlers, which tear down worlds,
 * systems, the loading pool, the native object and the loggers, and then releases the native
 * handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
namespace Ixtarex.Engine {
	/// <summary>
	/// Create refuses to build a second instance while Instance is set, and disposal clears
	/// Instance again. Native code calls in through static methods that forward to Instance, so a
	/// callback has no effect while no instance exists.
	/// </summary>
	public class GameApplication : IDisposable, INativeReference {
	
		/// <summary>
		/// Assigned as the first step of the constructor, so native callbacks made while the rest
		/// of the constructor runs already reach the new instance.
		/// </summary>
		private static GameApplication _Instance;
	
		/// <summary>
		/// The main world. Setting it through the World property also adds it to Worlds and tells
		/// the native side. Worlds_ItemRemoved and GameApplication_Disposing clear this field
		/// directly.
		/// </summary>
		private World _World = null;
	
		/// <summary>
		/// Work posted here runs inside UpdateWorlds. The constructor installs it as the
		/// constructing thread's SynchronizationContext, so awaits on that thread resume here.
		/// </summary>
		private readonly GameSynchronizationContext gameAppContext;
	
		/// <summary>
		/// Work posted here is drained by UpdateAppState, which the native loop reaches through
		/// _UpdateAppState.
		/// </summary>
		private readonly GameSynchronizationContext gameAppStateContext;
	
		public static GameApplication Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Instance; } [MethodImpl(MethodImplOptions.NoInlining)] private set { _Instance = value; } }
	
		public World World {
			[MethodImpl(MethodImplOptions.NoInlining)] get { return _World; }
			[MethodImpl(MethodImplOptions.NoInlining)] set {
				// The main world is one of the worlds and the one the native side treats as active.
				_World = value;
				// Adding to Worlds raises ItemAdded, which subscribes to the world's play mode and
				// raises WorldAdded. Setting null leaves the previous main world in Worlds and
				// sets the native active world to a zero pointer.
				if (value != null && !Worlds.Contains(value))
					Worlds.Add(value);
				ActiveWorld = value != null ? ((INativeReference)value).Self : IntPtr.Zero;
			}
		}
	
		public GameSynchronizationContext Context { [MethodImpl(MethodImplOptions.NoInlining)] get { return gameAppContext; } }
	
		public GameSynchronizationContext AppStateContext { [MethodImpl(MethodImplOptions.NoInlining)] get { return gameAppStateContext; } }
	
		public ObservableList<World> Worlds = new ObservableList<World>();
	
		/// <summary>
		/// These properties, like the path properties below, look up their system on every read.
		/// They are null while that system has not been created.
		/// </summary>
		public World GameDefinitionWorld { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<GameDefinitionSystem>()?.GameDefinitionWorld; } }
	
		public GameObject GameDefinition { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<GameDefinitionSystem>()?.GameDefinition; } }
	
		public GameObject Settings { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<GameDefinitionSystem>()?.Settings; } }
	
		public string RootPath { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<FileSystemManager>()?.RootPath; } }
	
		public string DataPath { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<FileSystemManager>()?.DataPath; } }
	
		public string RootPathLeaf { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<FileSystemManager>()?.RootPathLeaf; } }
	
		public bool AllowSwapAndClearDrawDebug { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>
		/// A field initializer runs when the object is constructed, so this captures the thread
		/// that called Create. The frame callbacks and the synchronization context belong to that
		/// thread.
		/// </summary>
		readonly Thread _GameApplicationThread = Thread.CurrentThread;
	
		public Thread GameApplicationThread { [MethodImpl(MethodImplOptions.NoInlining)] get { return _GameApplicationThread; } }
	
		/// <summary>
		/// Static, so it is shared by the process rather than owned by one instance. It is created
		/// in the constructor, handed to TemplateSystem by CreateSystems, and disposed and set to
		/// null during disposal.
		/// </summary>
		static Ixtarex.Util.ThreadPool _LoadingThreadPool;
	
		/// <summary>
		/// Wraps one frame's native pool. UpdateWorlds creates one at the start of each frame and
		/// disposes it at the end through a using block.
		/// </summary>
		private class AutoReleasePool : IDisposable {
			IntPtr Handle;
		
			int ThreadId;
		
			[MethodImpl(MethodImplOptions.NoInlining)] public AutoReleasePool() {
				Handle = GameApplication_CreateAutoReleasePool();
				ThreadId = Thread.CurrentThread.ManagedThreadId;
			}
		
			[MethodImpl(MethodImplOptions.NoInlining)] public void Dispose() {
				// A pool is released once, by the thread that created it.
				if (Handle != IntPtr.Zero && ThreadId == Thread.CurrentThread.ManagedThreadId) {
					GameApplication_ReleaseAutoReleasePool(Handle);
					Handle = IntPtr.Zero;
				}
			}
		}
	
		/// <summary>
		/// Passed as the size argument when the loading pool is built in the constructor.
		/// </summary>
		const int ThreadPoolSize = 16;
	
		internal static Ixtarex.Util.ThreadPool LoadingThreadPool { [MethodImpl(MethodImplOptions.NoInlining)] get { return _LoadingThreadPool; } }
	
		/// <summary>
		/// Static, so CreateSystems runs its body once until DestroySystems resets the flag on
		/// disposal. A later application built in the same process then creates its systems again.
		/// </summary>
		static bool systemsCreated = false;
	
		GameApplication.Arguments _Args = null;
	
		public GameApplication.Arguments Args { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Args; } [MethodImpl(MethodImplOptions.NoInlining)] private set { _Args = value; } }
	
		[Obsolete] public string GameName { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<GameDefinitionSystem>()?.GameName; } }
	
		[Obsolete] public string GameProfileSelector { [MethodImpl(MethodImplOptions.NoInlining)] get { return FindSystem<GameDefinitionSystem>()?.GameProfileSelector; } }
	
		public event ItemEventHandler<World> WorldAdded {
			[MethodImpl(MethodImplOptions.NoInlining)] add { eWorldAdded += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { eWorldAdded -= value; }
		}
		ItemEventHandler<World> eWorldAdded = null;
	
		public event ItemEventHandler<World> WorldRemoved {
			[MethodImpl(MethodImplOptions.NoInlining)] add { eWorldRemoved += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { eWorldRemoved -= value; }
		}
		ItemEventHandler<World> eWorldRemoved = null;
	
		/// <summary>
		/// Launch options passed to Create. A null argument is replaced by a default instance whose
		/// strings are null, flags false and ports unset. GameApplication itself reads Level,
		/// Headless and Server, and the whole object goes to GameLog.AddLoggers.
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
			/// A nullable port: null means no port was given, which is different from a given port
			/// of zero.
			/// </summary>
			public int? AutomatedTestsPort = null;
		
			public bool MemoryMonitor = false;
		
			public bool AllowP2P = false;
		
			public bool DisableLogFileMemberLine = false;
		
			public string EnvironmentSwitcherUrl = null;
		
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
	
		bool _EnableCrashesLog = false;
	
		/// <summary>
		/// The default crash folder: the system temp folder plus the app domain's friendly name.
		/// CrashesLogDir can replace it, and it is created on the first crash that gets written.
		/// </summary>
		string _CrashesLogDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.AppDomain.CurrentDomain.FriendlyName);
	
		/// <summary>
		/// Native code calls this after the constructor registers NativeLogDelegate with
		/// Logger.SetLogFunction. Each line is passed to Log under the category it came with.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(Logger.LogFunction))]
		private static void NativeLog(Logger.LogLevel logLevel, string category, string log) {
			// The native levels run from Fatal (0) to Debug (4), the managed ones the other way.
			switch (logLevel) {
				case Logger.LogLevel.Fatal: Log.LogFormat(category, LogLevel.Fatal, log); break;
				case Logger.LogLevel.Error: Log.LogFormat(category, LogLevel.Error, log); break;
				case Logger.LogLevel.Warning: Log.LogFormat(category, LogLevel.Warning, log); break;
				case Logger.LogLevel.Info: Log.LogFormat(category, LogLevel.Info, log); break;
				default: Log.LogFormat(category, LogLevel.Debug, log); break;
			}
		}
		/// <summary>
		/// Kept in a static readonly field so the delegate stays reachable for as long as native
		/// code holds the function pointer made from it. The other callback delegates below are
		/// kept the same way.
		/// </summary>
		static readonly Logger.LogFunction NativeLogDelegate = NativeLog;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Destroy() {
			_Instance?.Dispose();
		}
	
		/// <summary>
		/// Set by Dispose2, which runs after the Disposing handlers and CloseHandle. Once set,
		/// Dispose returns at once and UpdateWorlds answers false.
		/// </summary>
		bool disposed = false;
	
		/// <summary>
		/// "__Internal" resolves the entry point in the running executable itself, not in a
		/// separate library. Every import in this class uses it.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_Destruct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_Destruct(IntPtr self);
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameApplication_Disposing() {
			DataChanged -= GameApplication_DataChanged;
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
			StopRenderThread();

			// Worlds go before the systems they use, the systems in the reverse of their creation order.
			foreach (var world in Worlds.ToArray()) {
				Worlds.Remove(world);
				world.Dispose();
			}
			_World = null;
			// Systems are destroyed after the worlds, so a world never runs its Dispose after a
			// system it uses is gone.
			DestroySystems();

			if (_LoadingThreadPool != null) {
				_LoadingThreadPool.Dispose();
				_LoadingThreadPool = null;
			}
			// The native destroy step runs here, while self is still valid. CloseHandle calls the
			// native destruct afterwards, from Dispose.
			Destroy_private();
			Log.Info("Application destroyed");
			GameLog.RemoveLoggers();
			// Clears Instance only when it still points at this object, so disposing a stale
			// instance cannot clear a newer one.
			if (_Instance == this)
				Instance = null;
		}
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetDenormalFlushToZero", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetDenormalFlushToZero();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameApplication_DataChanged(object sender, GameApplication.DataChangedEventArgs e) {
			// The definition may have changed, and with it the frame rate limits.
			defs = null;
			UpdateFramerateLimit();
		}
	
		[DllImport("__Internal", EntryPoint = "GameApplication_Construct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_Construct(GameApplication.UpdateAppStateFunction UpdateAppState, GameApplication.UpdateWorldsFunction Update, GameApplication.AppMinimizedFunction appMinimizedFunction, GameApplication.AppResumedFunction appResumedFunction, GameApplication.AppFocusLostFunction appFocusLostFunction, GameApplication.AppFocusGainedFunction appFocusGainedFunction, GameApplication.AppWillCreateSurfaceFunction appWillCreateSurfaceFunction, GameApplication.AppSurfaceCreatedFunction appSurfaceCreatedFunction, GameApplication.AudioDeviceChangedFunction audioDeviceChangedFunction);
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private GameApplication(Arguments arguments) {
			Instance = this;
			Args = arguments ?? new Arguments();
			GameLog.AddLoggers(Args);

			// Work posted from the engine thread runs once a frame, when the native loop calls back.
			gameAppContext = new GameSynchronizationContext();
			gameAppStateContext = new GameSynchronizationContext();
			renderContext = GameSynchronizationContext.RenderContext;
			// Applies only to the thread that called Create. Other threads keep their own context.
			SynchronizationContext.SetSynchronizationContext(gameAppContext);
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			Logger.SetLogFunction(NativeLogDelegate);
			Worlds.ItemAdded += Worlds_ItemAdded;
			Worlds.ItemRemoved += Worlds_ItemRemoved;

			// Assigned here rather than in an initializer, but it is still a static field, so the
			// delegate outlives this call while native code keeps the pointer.
			_UpdateWorldsDelegate = _UpdateWorlds;
			// Builds the native object and stores its handle through InitSelf. Every native call
			// below passes that handle as self.
			ConstructNative(_UpdateAppStateDelegate, _UpdateWorldsDelegate, _AppMinimizedDelegate, _OnAppResumedDelegate, _OnAppFocusLostDelegate, _OnAppFocusGainedDelegate, _OnAppWillCreateSurfacetDelegate, _OnAppSurfaceCreatedDelegate, _OnAudioDeviceChangedCreatedDelegate);
			SetSignalTask_private(_SignalTaskDelegate);
			Disposing += GameApplication_Disposing;
			DataChanged += GameApplication_DataChanged;
			Log.Info("Application created" + (Args.Headless ? " (headless)" : ""));

			// Must exist before CreateSystems, which passes it to TemplateSystem.
			_LoadingThreadPool = new Ixtarex.Util.ThreadPool(ThreadPoolSize, LoadingThreadPoolInitialization_private, LoadingThreadPoolTermination_private);
			CreateSystems();
			// Has an effect only if GameDefinitionSystem already has a definition. Otherwise the
			// limit is set later, on a data change or a play mode change.
			UpdateFramerateLimit();
		}

		/// <summary>
		/// Creates the application for the given launch options, once a process.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GameApplication Create(Arguments arguments) {
			// A second call while an instance exists throws. After Destroy clears Instance, Create
			// works again.
			if (_Instance != null)
				throw new InvalidOperationException("The application is already created.");
			return new GameApplication(arguments);
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			Log.Error("GameApplication", "Unhandled exception: " + e.ExceptionObject);
			if (!_EnableCrashesLog)
				return;
			System.IO.Directory.CreateDirectory(_CrashesLogDir);
			var file = System.IO.Path.Combine(_CrashesLogDir, "crash-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss") + ".log");
			System.IO.File.WriteAllText(file, e.ExceptionObject.ToString());
		}
	
		public bool EnableCrashesLog { [MethodImpl(MethodImplOptions.NoInlining)] set { _EnableCrashesLog = value; } }
	
		private string CrashesLogDir { [MethodImpl(MethodImplOptions.NoInlining)] set { _CrashesLogDir = value; } }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void World_PlayModeChanged(object sender, PlayModeChangedEventArgs e) {
			// The main world's play mode is the application's, and loading has its own frame rate limit.
			if (sender == _World) {
				SetPlayMode_private(e.PlayMode);
				UpdateFramerateLimit();
			}
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateFramerateLimit() {
			var definition = Defs;
			if (definition == null)
				return;
			if (Args.Headless)
				FramerateLimit = definition.HeadlessFramerateLimit;
			else if (_World != null && _World.PlayMode == PlayMode.Loading)
				FramerateLimit = definition.LoadingFramerateLimit;
			else if (MainLoop.IsEditor)
				FramerateLimit = definition.EditorFramerateLimit;
			else
				FramerateLimit = definition.FramerateLimit;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worlds_ItemAdded(IndexedListItemArgs<World> e) {
			e.Item.PlayModeChanged += World_PlayModeChanged;
			eWorldAdded?.Invoke(this, new ItemEventArgs<World>(e.Item));
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worlds_ItemRemoved(IndexedListItemArgs<World> e) {
			e.Item.PlayModeChanged -= World_PlayModeChanged;
			// The main world is gone after this, and worldCreated stays true, so UpdateWorlds does
			// not run CreateWorld again.
			if (_World == e.Item)
				_World = null;
			eWorldRemoved?.Invoke(this, new ItemEventArgs<World>(e.Item));
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.UpdateAppStateFunction))]
		private static void _UpdateAppState() { _Instance?.UpdateAppState(); }
		static readonly GameApplication.UpdateAppStateFunction _UpdateAppStateDelegate = _UpdateAppState;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAppState() {
			// Work posted to the app state context runs before the worlds update.
			gameAppStateContext.Update();
		}
	
		/// <summary>
		/// Static and set by the constructor. It keeps the frame callback delegate alive while
		/// native code uses it.
		/// </summary>
		static GameApplication.UpdateWorldsFunction _UpdateWorldsDelegate;

		/// <summary>
		/// The native loop calls this once a frame; it answers false once the application is
		/// gone or interrupted, and the loop then stops.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.UpdateWorldsFunction))]
		private static bool _UpdateWorlds(double frameTime, double dt) {
			// The && stops the call when no instance exists, so the loop is told to stop.
			return _Instance != null && _Instance.UpdateWorlds(frameTime, dt);
		}

		/// <summary>
		/// Set only after the definition is loaded. It stays set even if no level was found or the
		/// main world is later removed, so the world is created only once.
		/// </summary>
		bool worldCreated = false;

		/// <summary>
		/// Once the game definition is read, creates the main world and loads the first level: the
		/// one the command line names, else the first of the definition's levels.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateWorld() {
			var definitionSystem = FindSystem<GameDefinitionSystem>();
			// While the definition is still loading, nothing is created and worldCreated stays
			// false, so UpdateWorlds tries again on the next frame. Without a
			// GameDefinitionSystem, creation goes ahead at once.
			if (definitionSystem != null && !definitionSystem.IsLoaded)
				return;
			worldCreated = true;

			// Goes through the World setter, so the new world joins Worlds and becomes the native
			// active world before any level is loaded.
			World = new World(Args.Headless, true, Args.Server);
			World.LoadedScene += (sender, e) => Log.Info("Level loaded: " + e.Parameters.Path);
			World.LoadingError += (parameters, e) => Log.Error("GameApplication", "Level " + parameters.Path + " could not be loaded: " + e.Message);
			Log.Info("World created");

			// A command line level wins. For example, with no Level argument and a definition
			// listing the levels a and b, a is loaded. Any missing step in the chain gives null.
			var level = Args.Level ?? GameDefinition?.GetComponent<LevelsComponent>()?.Levels?.FirstOrDefault();
			if (level == null) {
				Log.Warning("GameApplication", "No level to load");
				// The world stays without a level, and it is not tried again because worldCreated
				// is already set.
				return;
			}
			Log.Info("Loading level " + level);
			World.LoadLevel(new LevelArguments(level));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateWorlds(double frameTime, double dt) {
			// A false answer makes the native loop stop. A disposed or interrupted application
			// does no work for the frame.
			if (interrupted || disposed)
				return false;

			time = frameTime;
			totalTime += dt;
			// The pool covers all work of the frame and is released when the using block ends, on
			// the same thread.
			using (autoReleasePool = new AutoReleasePool()) {
				gameAppContext.Update();
				CreatePendingSystems();
				UpdateSystems(dt);
				DestroyPendingSystems();
				if (_World == null && !worldCreated)
					CreateWorld();

				// A copy of the list, so worlds added or removed during an update neither break
				// the loop nor get updated in the same pass.
				foreach (var world in Worlds.ToArray())
					world.Update(dt);

				// The first frames after a load may be skipped so that nothing half-built is shown.
				if (_SkipFrameNumber > 0)
					_SkipFrameNumber--;
				else
					Render(frameTime);
			}
			// The pool is already disposed by the using block; this only drops the reference to
			// it.
			autoReleasePool = null;
			// Checked again after the frame, so an interrupt set while the frame ran stops the
			// loop once that frame is finished.
			return !interrupted;
		}
	
		/// <summary>
		/// The sum of every dt passed to UpdateWorlds, whereas time holds only the last frame time.
		/// </summary>
		double totalTime = 0;
	
		double time = 0;
	
		/// <summary>
		/// Holds the DataChanged handlers. OnDataChanged calls each one with the same event
		/// arguments.
		/// </summary>
		IndexedMulticastDelegate<DataChangedDelegate> dataChanged = new IndexedMulticastDelegate<DataChangedDelegate>();
	
		public event DataChangedDelegate DataChanged {
			[MethodImpl(MethodImplOptions.NoInlining)] add { dataChanged.Add(value); }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { dataChanged.Remove(value); }
		}
	
		public bool SupportsDataChanged {
			[MethodImpl(MethodImplOptions.NoInlining)] get {
				// Hot reload needs a data path that is watched for changes.
				if (supportsDataChanged == null)
					supportsDataChanged = FindSystem<FileSystemManager>()?.DataPathInfos?.Exists(info => info.UseFileWatcher) ?? false;
				return supportsDataChanged.Value;
			}
		}
	
		/// <summary>
		/// Null until SupportsDataChanged is first read. The answer found then is kept from that
		/// point on.
		/// </summary>
		bool? supportsDataChanged = null;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDataChanged(string filePath) {
			// A change that the application made itself was announced through IgnoreFileChangeOnce.
			if (fileChangesToIgnore.Remove(filePath))
				return;
			var e = new DataChangedEventArgs(filePath);
			foreach (var handler in dataChanged)
				handler(this, e);
		}
	
		/// <summary>
		/// May hold the same path more than once; each entry swallows one change.
		/// </summary>
		List<string> fileChangesToIgnore = new List<string>();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IgnoreFileChangeOnce(string filePath) { fileChangesToIgnore.Add(filePath); }
	
		/// <summary>
		/// Volatile so that a value set by another thread through Interrupted is seen by the loop
		/// thread at its next check.
		/// </summary>
		private volatile bool interrupted = false;
	
		public bool Interrupted { [MethodImpl(MethodImplOptions.NoInlining)] set { interrupted = value; } }
	
		public class DataChangedEventArgs : EventArgs {
			string _FilePath;
		
			public string FilePath {
				[MethodImpl(MethodImplOptions.NoInlining)] get { return _FilePath; }
				[MethodImpl(MethodImplOptions.NoInlining)] private set { _FilePath = value; }
			}
		
			[MethodImpl(MethodImplOptions.NoInlining)] public DataChangedEventArgs(string filePath) { FilePath = filePath; }
		}
	
		bool suspendUpdateInBackground = false;
	
		System.Action _AppMinimized;
	
		public event System.Action AppMinimized {
			[MethodImpl(MethodImplOptions.NoInlining)] add { _AppMinimized += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { _AppMinimized -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppMinimizedFunction))]
		private static void _OnAppMinimized() {
			// Native code calls in without an instance; the call is dropped before the application exists.
			_Instance?.OnAppMinimized();
		}
		static readonly GameApplication.AppMinimizedFunction _AppMinimizedDelegate = _OnAppMinimized;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppMinimized() {
			_AppMinimized?.Invoke();
			AppLifecycle.OnApplicationMinimized();
		}
	
		System.Action _AppResumed;
	
		public event System.Action AppResumed {
			[MethodImpl(MethodImplOptions.NoInlining)] add { _AppResumed += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { _AppResumed -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppResumedFunction))]
		private static void _OnAppResumed() {
			// Native code calls in without an instance; the call is dropped before the application exists.
			_Instance?.OnAppResumed();
		}
		static readonly GameApplication.AppResumedFunction _OnAppResumedDelegate = _OnAppResumed;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppResumed() {
			_AppResumed?.Invoke();
			AppLifecycle.OnApplicationResumed();
		}
	
		System.Action _AppFocusLost;
	
		public event System.Action AppFocusLost {
			[MethodImpl(MethodImplOptions.NoInlining)] add { _AppFocusLost += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { _AppFocusLost -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAppFocusLost() {
			// Native code calls in without an instance; the call is dropped before the application exists.
			_Instance?.OnAppFocusLost();
		}
		static readonly GameApplication.AppFocusLostFunction _OnAppFocusLostDelegate = _OnAppFocusLost;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppFocusLost() {
			_AppFocusLost?.Invoke();
			AppLifecycle.OnApplicationWindowFocusLost();
		}
	
		System.Action _AppFocusGained;
	
		public event System.Action AppFocusGained {
			[MethodImpl(MethodImplOptions.NoInlining)] add { _AppFocusGained += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { _AppFocusGained -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppFocusGainedFunction))]
		private static void _OnAppFocusGained() {
			// Native code calls in without an instance; the call is dropped before the application exists.
			_Instance?.OnAppFocusGained();
		}
		static readonly GameApplication.AppFocusGainedFunction _OnAppFocusGainedDelegate = _OnAppFocusGained;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppFocusGained() {
			AppLifecycle.OnApplicationWindowFocusGained();
			_AppFocusGained?.Invoke();
		}
	
		System.Action _AppWillCreateSurface;
	
		public event System.Action AppWillCreateSurface {
			[MethodImpl(MethodImplOptions.NoInlining)] add { _AppWillCreateSurface += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { _AppWillCreateSurface -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAppWillCreateSurface() {
			// Native code calls in without an instance; the call is dropped before the application exists.
			_Instance?.OnAppWillCreateSurface();
		}
		static readonly GameApplication.AppWillCreateSurfaceFunction _OnAppWillCreateSurfacetDelegate = _OnAppWillCreateSurface;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppWillCreateSurface() { _AppWillCreateSurface?.Invoke(); }
	
		System.Action _AppSurfaceCreated;
	
		public event System.Action AppSurfaceCreated {
			[MethodImpl(MethodImplOptions.NoInlining)] add { _AppSurfaceCreated += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { _AppSurfaceCreated -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAppSurfaceCreated() {
			// Native code calls in without an instance; the call is dropped before the application exists.
			_Instance?.OnAppSurfaceCreated();
		}
		static readonly GameApplication.AppSurfaceCreatedFunction _OnAppSurfaceCreatedDelegate = _OnAppSurfaceCreated;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppSurfaceCreated() { _AppSurfaceCreated?.Invoke(); }
	
		System.Action _AudioDeviceChangedCreated;
	
		public event System.Action AudioDeviceChangedCreated {
			[MethodImpl(MethodImplOptions.NoInlining)] add { _AudioDeviceChangedCreated += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { _AudioDeviceChangedCreated -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppFocusLostFunction))]
		private static void _OnAudioDeviceChangedCreated() {
			// Native code calls in without an instance; the call is dropped before the application exists.
			_Instance?.OnAudioDeviceChangedCreated();
		}
		static readonly GameApplication.AudioDeviceChangedFunction _OnAudioDeviceChangedCreatedDelegate = _OnAudioDeviceChangedCreated;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAudioDeviceChangedCreated() { _AudioDeviceChangedCreated?.Invoke(); }
	
		/// <summary>
		/// A static native switch that does not take the application handle. RenderThreadEnabled
		/// sets it.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameApplication_SetRenderThreadEnabled", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetRenderThreadEnabled([MarshalAs(UnmanagedType.U1)] bool value);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetRenderThreadEnabled", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameApplication_GetRenderThreadEnabled();
	
		/// <summary>
		/// Raised from native code through SetSignalTask_private, which the constructor registers
		/// with _SignalTaskDelegate.
		/// </summary>
		private event System.Action nativeTaskAdded;
	
		public event System.Action NativeTaskAdded {
			[MethodImpl(MethodImplOptions.NoInlining)] add { nativeTaskAdded += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { nativeTaskAdded -= value; }
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(GameApplication.AppFocusGainedFunction))]
		private static void _SignalTask() { _Instance?.SignalTask(); }
		static readonly GameApplication.SignalTaskFunction _SignalTaskDelegate = _SignalTask;
	
		/// <summary>
		/// Runs on whatever thread the native side signals from, so handlers must not assume the
		/// application thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SignalTask() { nativeTaskAdded?.Invoke(); }
	
		/// <summary>
		/// Cached game definition component. GameApplication_DataChanged resets it to null so that
		/// the next read fetches it again.
		/// </summary>
		GameDefinitionComponent defs = null;
	
		public GameDefinitionComponent Defs {
			// A null result is not cached, so every read looks again until the definition system
			// provides a component.
			[MethodImpl(MethodImplOptions.NoInlining)] get {
				if (defs == null)
					defs = FindSystem<GameDefinitionSystem>()?.GameDefinitionComponent;
				return defs;
			}
		}
	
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
	
		/// <summary>
		/// The filter value is cast to uint and passed to native code as flags.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveUnusedGlitchResources(GlitchRemoveUnusedFilter filter) { RemoveUnusedGlitchResources_private((uint)filter); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CommitRenderWarmup() { }
	
		/// <summary>
		/// The number of coming frames that update without rendering. For example, 2 skips
		/// rendering on the next two frames and renders from the third on.
		/// </summary>
		public int SkipRenderFrames { [MethodImpl(MethodImplOptions.NoInlining)] set { _SkipFrameNumber = value; } }
	
		/// <summary>
		/// Taken from GameSynchronizationContext.RenderContext in the constructor and handed to
		/// each RenderThread that ApplyRenderThreadMode creates.
		/// </summary>
		private readonly GameSynchronizationContext renderContext;
	
		public GameSynchronizationContext RenderContext { [MethodImpl(MethodImplOptions.NoInlining)] get { return renderContext; } }
	
		[DllImport("__Internal", EntryPoint = "GameApplication_Destroy_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_Destroy_private(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_IsNullDriver", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameApplication_IsNullDriver(IntPtr self);
	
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
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetSignalTask_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetSignalTask_private(IntPtr self, GameApplication.SignalTaskFunction callback);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetCurrentPlatform", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_GetCurrentPlatform(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_RemoveUnusedGlitchResources_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_RemoveUnusedGlitchResources_private(IntPtr self, uint flags);
	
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
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetPlatformId", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern PlatformId GameApplication_GetPlatformId(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SwapBuffers", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern FrameStats GameApplication_SwapBuffers(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GrabGraphicsContext", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_GrabGraphicsContext(IntPtr self);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_BeginRenderFrame", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_BeginRenderFrame(IntPtr self);
	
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
		/// The mode that is running now, as opposed to renderThreadMode below, which holds the mode
		/// asked for last.
		/// </summary>
		RenderThreadMode currentRenderThreadMode = RenderThreadMode.None;
	
		RenderThreadMode renderThreadMode = RenderThreadMode.None;
	
		public RenderThreadMode RenderThreadMode { [MethodImpl(MethodImplOptions.NoInlining)] set { renderThreadMode = value; } }
	
		RenderThread renderThread = null;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopRenderThread() {
			if (renderThread != null) {
				renderThread.Dispose();
				renderThread = null;
			}
			currentRenderThreadMode = RenderThreadMode.None;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyRenderThreadMode() {
			// The mode set last takes effect at the next rendered frame.
			if (renderThreadMode == currentRenderThreadMode)
				return;
			StopRenderThread();
			if (renderThreadMode != RenderThreadMode.None)
				renderThread = new RenderThread(renderContext);
			currentRenderThreadMode = renderThreadMode;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Render(double frameTime) {
			// A headless application has no surface to draw on.
			if (Args.Headless)
				return;

			ApplyRenderThreadMode();
			GrabGraphicsContext();
			BeginRenderFrame();
			// Iterates a copy, and a world whose Hidden flag is set is skipped but still updated.
			foreach (var world in Worlds.ToArray())
				if (!world.Hidden)
					world.Render();
			EndRenderFrame();
			ReleaseGraphicsContext();
			LimitFramerate(frameTime);
		}
	
		ManualResetEventSlim renderSignal = new ManualResetEventSlim(false, 2);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_CreateAutoReleasePool", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_CreateAutoReleasePool();
	
		[DllImport("__Internal", EntryPoint = "GameApplication_ReleaseAutoReleasePool", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_ReleaseAutoReleasePool(IntPtr handle);
		/// <summary>
		/// Counts down by one in each UpdateWorlds call that skips rendering. It is set through
		/// SkipRenderFrames.
		/// </summary>
		int _SkipFrameNumber = 0;
	
		GameApplication.AutoReleasePool autoReleasePool = null;
	
		System.Threading.Tasks.Task renderTask = null;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateSystems() {
			if (systemsCreated)
				return;
			systemsCreated = true;

			// The engine's own systems; each brings the systems it depends on, and SystemLoader adds
			// those of the game assemblies.
			AddSystem<FileSystemManager>();
			AddSystem<ComponentAssemblies>();
			AddSystem<SystemLoader>();
			AddSystem<TemplateSystem>();
			AddSystem<GameDefinitionSystem>();
			AddSystem<SequenceSystem>();
			AddSystem<InputManager>();
			AddSystem<PerformanceOptionSystem>();
			CreatePendingSystems();
			// Does nothing when TemplateSystem was not created.
			FindSystem<TemplateSystem>()?.SetThreadPool(_LoadingThreadPool);
		}
	
		/// <summary>
		/// Types asked for by AddSystem that no pass of CreatePendingSystems has taken yet.
		/// </summary>
		List<Type> systemsToAdd = new List<Type>();
	
		/// <summary>
		/// The batch being created, already sorted by dependencies. AddSystem checks it so that a
		/// type is not queued again while its batch runs.
		/// </summary>
		List<Type> systemsToCreate = new List<Type>();
	
		/// <summary>
		/// Guards against re-entry. A CreatePendingSystems call made from inside OnCreate returns
		/// at once, and the outer loop creates what was queued.
		/// </summary>
		bool addingSystems = false;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSystems(double dt) {
			// A system created or removed during the update takes part from the next frame on.
			foreach (var system in systems.ToArray())
				system.OnUpdate(dt);
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CreatePendingSystems() {
			// A system that adds another from OnCreate has it created in the next pass of this loop.
			if (addingSystems)
				return;
			addingSystems = true;
			try {
				while (systemsToAdd.Count > 0) {
					// Sorting happens per batch. Edges to types already created do not hold back
					// any type in the batch.
					systemsToCreate.AddRange(OrderByDependencies(systemsToAdd));
					systemsToAdd.Clear();
					foreach (var type in systemsToCreate) {
						// The true argument lets Activator use a non-public parameterless
						// constructor.
						var system = (ISystem)Activator.CreateInstance(type, true);
						systems.Add(system);
						// Also keyed by the created type, so FindSystem on the exact type finds it
						// directly.
						systemMap[type] = system;
						// A system with a native side is registered natively before its OnCreate
						// runs.
						if (system is INativeReference native && native.Self != IntPtr.Zero)
							AddSystem_private(native.Self);
						system.OnCreate();
						Log.Info("System created: " + type.Name);
					}
					systemsToCreate.Clear();
				}
			}
			finally {
				addingSystems = false;
			}
		}

		/// <summary>
		/// Orders the given system types so that each comes after the systems it depends on
		/// ([DependsOn]); types that do not depend on each other keep the order they were added in.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<Type> OrderByDependencies(List<Type> types) {
			var ordered = new List<Type>();
			var pending = new List<Type>(types);
			while (pending.Count > 0) {
				var ready = pending.FirstOrDefault(t => !dependencyEdges.Any(edge => edge.Item2 == t && pending.Contains(edge.Item1)));
				if (ready == null)
					throw new InvalidOperationException("Systems depend on each other in a circle: " + string.Join(", ", pending.Select(t => t.Name)));
				ordered.Add(ready);
				pending.Remove(ready);
			}
			return ordered;
		}
	
		List<Type> systemsToRemove = new List<Type>();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DestroyPendingSystems() {
			foreach (var type in systemsToRemove) {
				ISystem system;
				if (systemMap.TryRemove(type, out system)) {
					systems.Remove(system);
					DestroySystem(system);
				}
			}
			systemsToRemove.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DestroySystem(ISystem system) {
			system.OnDestroy();
			if (system is INativeReference native && native.Self != IntPtr.Zero)
				RemoveSystem_private(native.Self);
			(system as IDisposable)?.Dispose();
			Log.Info("System destroyed: " + system.GetType().Name);
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DestroySystems() {
			// The reverse of the creation order, so no system outlives one it depends on.
			for (int i = systems.Count - 1; i >= 0; i--)
				DestroySystem(systems[i]);
			systems.Clear();
			systemMap.Clear();
			dependencyEdges.Clear();
			systemsToAdd.Clear();
			systemsToRemove.Clear();
			systemsCreated = false;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSystem<T>() where T : ISystem { AddSystem(typeof(T)); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSystem(Type type) {
			// The system is created at the next CreatePendingSystems, after those it depends on.
			if (systemMap.ContainsKey(type) || systemsToAdd.Contains(type) || systemsToCreate.Contains(type))
				return;
			systemsToAdd.Add(type);
			CacheDependencies(type);
		}

		/// <summary>
		/// The created system of type T, or of a type derived from it; null when there is none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T FindSystem<T>() where T : class {
			ISystem system;
			if (systemMap.TryGetValue(typeof(T), out system))
				return (T)system;
			return systemMap.Values.OfType<T>().FirstOrDefault();
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveSystem<T>() where T : ISystem { systemsToRemove.Add(typeof(T)); }
	
		/// <summary>
		/// The systems in creation order. UpdateSystems runs them in this order and DestroySystems
		/// walks it backwards.
		/// </summary>
		List<ISystem> systems = new List<ISystem>();
	
		/// <summary>
		/// Created systems keyed by the type they were created as.
		/// </summary>
		System.Collections.Concurrent.ConcurrentDictionary<Type, ISystem> systemMap = new System.Collections.Concurrent.ConcurrentDictionary<Type, ISystem>();
	
		/// <summary>
		/// Pairs of (dependency, dependent). They are used only for ordering, and DestroySystems
		/// clears them.
		/// </summary>
		List<(Type, Type)> dependencyEdges = new List<(Type, Type)>();
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CacheDependencies(Type t) {
			// A dependency that is not added yet is added with the system that needs it.
			foreach (DependsOnAttribute dependsOn in t.GetCustomAttributes(typeof(DependsOnAttribute), true)) {
				dependencyEdges.Add((dependsOn.Dependency, t));
				AddSystem(dependsOn.Dependency);
			}
		}
	
		/// <summary>
		/// The native handle, set once by InitSelf and reset to zero by CloseHandle.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr self;
	
		/// <summary>
		/// When false, CloseHandle leaves the native object alone. ConstructNative keeps the
		/// default of true.
		/// </summary>
		bool autoDestroy;
	
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }
	
		protected event System.Action Disposing;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			if (this.self != IntPtr.Zero)
				throw new NotSupportedException("This object is already initialized!");
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (this.autoDestroy && !this.disposed && this.self != IntPtr.Zero) {
				GameApplication_Destruct(this.self);
				this.self = IntPtr.Zero;
			}
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() { this.Dispose(); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			if (this.disposed)
				return;
			if (this.Disposing != null) { this.Disposing(); this.Disposing = null; }
			this.CloseHandle();
			this.Dispose2(false);
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) { this.disposed = true; }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDenormalFlushToZero() { GameApplication_SetDenormalFlushToZero(); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(GameApplication.UpdateAppStateFunction UpdateAppState, GameApplication.UpdateWorldsFunction Update, GameApplication.AppMinimizedFunction appMinimizedFunction, GameApplication.AppResumedFunction appResumedFunction, GameApplication.AppFocusLostFunction appFocusLostFunction, GameApplication.AppFocusGainedFunction appFocusGainedFunction, GameApplication.AppWillCreateSurfaceFunction appWillCreateSurfaceFunction, GameApplication.AppSurfaceCreatedFunction appSurfaceCreatedFunction, GameApplication.AudioDeviceChangedFunction audioDeviceChangedFunction) {
			this.InitSelf(GameApplication_Construct(UpdateAppState, Update, appMinimizedFunction, appResumedFunction, appFocusLostFunction, appFocusGainedFunction, appWillCreateSurfaceFunction, appSurfaceCreatedFunction, audioDeviceChangedFunction));
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Destroy_private() { GameApplication_Destroy_private(self); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPlayMode_private(PlayMode value) { GameApplication_SetPlayMode_private(self, value); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetSignalTask_private(GameApplication.SignalTaskFunction callback) { GameApplication_SetSignalTask_private(self, callback); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveUnusedGlitchResources_private(uint flags) { GameApplication_RemoveUnusedGlitchResources_private(self, flags); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateScreenCaptureGlobalParameter(IntPtr screenCaptureTextureHandle) { GameApplication_UpdateScreenCaptureGlobalParameter(self, screenCaptureTextureHandle); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GrabGraphicsContext() { GameApplication_GrabGraphicsContext(self); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginRenderFrame() { GameApplication_BeginRenderFrame(self); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LimitFramerate(double beginFrameTime) { GameApplication_LimitFramerate(self, beginFrameTime); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndRenderFrame() { GameApplication_EndRenderFrame(self); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReleaseGraphicsContext() { GameApplication_ReleaseGraphicsContext(self); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetScreenScale(float value) { GameApplication_SetScreenScale(self, value); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVsync([MarshalAs(UnmanagedType.U1)] bool value) { GameApplication_SetVsync(self, value); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMinNumGlitchCPUThreads(int numThreads) { GameApplication_SetMinNumGlitchCPUThreads(self, numThreads); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddSystem_private(IntPtr system) { GameApplication_AddSystem_private(self, system); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveSystem_private(IntPtr system) { GameApplication_RemoveSystem_private(self, system); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReleaseAutoReleasePool(IntPtr handle) { GameApplication_ReleaseAutoReleasePool(handle); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void LoadingThreadPoolInitialization_private() { GameApplication_LoadingThreadPoolInitialization_private(); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void LoadingThreadPoolTermination_private() { GameApplication_LoadingThreadPoolTermination_private(); }
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPropertyInt(string keyProperty, string nameProperty, int value) {
			IntPtr keyPropertyPtr = Marshal.StringToHGlobalAnsi(keyProperty);
			IntPtr namePropertyPtr = Marshal.StringToHGlobalAnsi(nameProperty);
			try {
				GameApplication_SetPropertyInt(keyPropertyPtr, namePropertyPtr, value);
			}
			finally {
				Marshal.FreeHGlobal(keyPropertyPtr);
				Marshal.FreeHGlobal(namePropertyPtr);
			}
		}
	
		/// <summary>
		/// Write only. UpdateFramerateLimit chooses the value that is set here.
		/// </summary>
		public float FramerateLimit { [MethodImpl(MethodImplOptions.NoInlining)] set { GameApplication_SetFramerateLimit(self, value); } }
	
		public int FrameCounter { [MethodImpl(MethodImplOptions.NoInlining)] get { return GameApplication_GetFrameCounter(self); } }
	
		/// <summary>
		/// The native string is copied into a managed string. The pointer itself is not freed here;
		/// RenderResolution reads its value the same way.
		/// </summary>
		public string CurrentPlatform { [MethodImpl(MethodImplOptions.NoInlining)] get { return Marshal.PtrToStringAnsi(GameApplication_GetCurrentPlatform(self)); } }
	
		public PlatformId PlatformId { [MethodImpl(MethodImplOptions.NoInlining)] get { return GameApplication_GetPlatformId(self); } }
	
		public FrameStats FrameStats { [MethodImpl(MethodImplOptions.NoInlining)] get { return GameApplication_GetFrameStats(self); } }
	
		/// <summary>
		/// Takes a native world pointer. The World setter passes the world's native handle, or zero
		/// when the main world is set to null.
		/// </summary>
		public IntPtr ActiveWorld { [MethodImpl(MethodImplOptions.NoInlining)] set { GameApplication_SetActiveWorld(self, value); } }
	
		/// <summary>
		/// Static, and it needs no application instance.
		/// </summary>
		public static bool RenderThreadEnabled { [MethodImpl(MethodImplOptions.NoInlining)] set { GameApplication_SetRenderThreadEnabled(value); } }
	
		public string RenderResolution { [MethodImpl(MethodImplOptions.NoInlining)] get { return Marshal.PtrToStringAnsi(GameApplication_GetRenderResolution(self)); } }
	
		/// <summary>
		/// The delegate types that native code calls back through. Each is matched by a static
		/// method and a static field in this class.
		/// </summary>
		public delegate void SignalTaskFunction();
	
		public delegate void AppMinimizedFunction();
	
		public delegate void AppResumedFunction();
	
		public delegate void AppFocusLostFunction();
	
		public delegate void AppFocusGainedFunction();
	
		public delegate void AppWillCreateSurfaceFunction();
	
		public delegate void AppSurfaceCreatedFunction();
	
		public delegate void AudioDeviceChangedFunction();
	
		public delegate void UpdateAppStateFunction();
	
		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool UpdateWorldsFunction(double frameTime, double dt);
	
		/// <summary>
		/// Handler type for DataChanged. OnDataChanged calls each handler with the application as
		/// sender.
		/// </summary>
		public delegate void DataChangedDelegate(object sender, DataChangedEventArgs e);
		[DllImport("__Internal", EntryPoint = "GameApplication_LoadingThreadPoolInitialization_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_LoadingThreadPoolInitialization_private();
	
		[DllImport("__Internal", EntryPoint = "GameApplication_LoadingThreadPoolTermination_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_LoadingThreadPoolTermination_private();
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetPropertyInt", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameApplication_GetPropertyInt(IntPtr keyProperty, IntPtr nameProperty, int intDefault);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_SetPropertyInt", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameApplication_SetPropertyInt(IntPtr keyProperty, IntPtr nameProperty, int value);
	
		[DllImport("__Internal", EntryPoint = "GameApplication_GetRenderResolution", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameApplication_GetRenderResolution(IntPtr self);

		/// <summary>
		/// Whether the main world has a level and is done loading it.
		/// </summary>
		public static bool levelIsLoaded => _Instance?._World != null && _Instance._World.PlayMode != PlayMode.Loading;
	}
}
