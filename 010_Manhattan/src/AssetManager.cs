/*
 * Wraps a native asset manager reached through P/Invoke and exposes its lifecycle, asset queries,
 * installations and folder paths to managed code. Construction roots two callback delegates,
 * passes them with the strategy's native pointer to the native constructor, then registers a weak
 * GCHandle to the managed instance. Each query wraps its managed selector and optional sorter in
 * GCHandles. Their pointers go into native code and come back to Static_AssetSelector and
 * Static_AssetSorter, which resolve them and call the delegates on Asset wrappers; the handles are
 * freed once the native call returns. Disposal runs once: the Dispose2 hook, then the Disposing
 * handlers, then the native destructor and the freeing of every handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ixtarex.Engine;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace Manhattan
{

	/// <summary>
	/// Holds the native pointer and the GCHandles that keep managed callbacks reachable from native
	/// code. Instance members forward to the native manager by passing self as it stands, and self
	/// is zero after Dispose.
	/// </summary>
	public class AssetManager : IDisposable, INativeReference
	{

		/// <summary>
		/// This is a managed handle to the managed instance. It is needed by the
		/// native instance which cannot do proper GCHandle instantiation since it
		/// is unmanaged.
		/// </summary>
		private IntPtr mWeakHandle;
		
		/// <summary>
		/// Pointer to the native manager, set by ConstructNative or InitSelf and reset to zero by
		/// CloseHandle.
		/// </summary>
		[DoNotSerialize]
		private IntPtr
			self;

		/// <summary>
		/// Lets other wrappers pass this manager's native pointer to native calls without making it
		/// public.
		/// </summary>
		[DoNotSerialize]
		IntPtr INativeReference.Self { [MethodImpl( MethodImplOptions.NoInlining )] get { return self; } }

		/// <summary>
		/// Backing delegate of the Disposing event; OnDispose invokes it once, before the native
		/// manager is destroyed.
		/// </summary>
		private Action
			g;

		/// <summary>
		/// Set by the first OnDispose so later calls return at once.
		/// </summary>
		private Boolean
			disposed;

		/// <summary>
		/// Subscribers run during disposal while self still points at a live native manager, so
		/// handlers may still call into it.
		/// </summary>
		protected event Action Disposing { [MethodImpl( MethodImplOptions.NoInlining )] add { g += value; } [MethodImpl( MethodImplOptions.NoInlining )] remove { g -= value; } }


        /// <summary>
        /// Signature of delegates used to select assets in <see cref="AssetManager" /> queries.
        /// </summary>
        public delegate bool AssetSelectorFunction(IntPtr i_delegateHandle, IntPtr i_candidate);

        /// <summary>
        /// Signature of delegates used to sort assets in <see cref="AssetManager" /> queries.
        /// </summary>
        public delegate bool AssetSorterFunction(IntPtr i_delegateHandle, IntPtr i_first, IntPtr i_second);
        
		
        /// <summary>
        /// Every entry point is looked up in the running executable ("__Internal") with the C
        /// calling convention. Most calls that return IntPtr hand back a native object that the
        /// wrapper methods wrap in Result, AssetSet, Installation or Uninstallation.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
        private static extern void AssetManagerAdapter_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetDLCRootFolder();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern UInt32 AssetManagerAdapter_GetProtocolVersion();

		/// <summary>
		/// Native code writes the path into the StringBuilder, and the second argument tells it how
		/// many characters the buffer can hold.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern Int32 AssetManagerAdapter_GetCacheFolder([MarshalAs(UnmanagedType.LPStr)]StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern Int32 AssetManagerAdapter_GetDocumentsFolder([MarshalAs(UnmanagedType.LPStr)]StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern Int32 AssetManagerAdapter_GetFileTypeExtension(FileType i_fileType, [MarshalAs(UnmanagedType.LPStr)]StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_SetFileTypeExtension(FileType i_fileType, String i_value);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_jasync_FlushEvents();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_jasync_Scheduler_UpdateAllSchedulers();

        /// <summary>
        /// Receives the strategy's native pointer and the two callbacks marshalled as function
        /// pointers, and returns the new native manager.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
        private static extern IntPtr AssetManagerAdapter_Construct_AssetManagerStrategyAdapter_AssetSelectorFunction_AssetSorterFunction(IntPtr i_strategy, AssetSelectorFunction i_assetSelectorFunction, AssetSorterFunction i_assetSorterFunction);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_SetWeakGCHandle(IntPtr self, IntPtr i_weakHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_Initialize(IntPtr self, IntPtr i_settings);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_Initialize0(IntPtr self, InstallationMethod i_installationMethod, IntPtr i_settings, IntPtr i_metaData);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_UpdatePandoraURL(IntPtr self, String i_pandoraUrl);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_Terminate(IntPtr self);

		/// <summary>
		/// U1 marshals the native bool as a single byte; the same holds for the other Boolean
		/// returns below.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean AssetManagerAdapter_IsInitialized(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean AssetManagerAdapter_IsCheckingUpdate(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean AssetManagerAdapter_IsTerminated(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern UInt32 AssetManagerAdapter_GetVersion(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_SetStrategy(IntPtr self, IntPtr i_value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetAsset(IntPtr self, IntPtr i_selectorDelegateGCHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetAssets(IntPtr self, IntPtr i_selectorDelegateGCHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetAssets0(IntPtr self, IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CreateInstallation(IntPtr self, SchedulingPolicy i_schedulingPolicy, IntPtr i_selectorDelegateGCHandle, IntPtr i_installationStrategy);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CreateInstallation0(IntPtr self, SchedulingPolicy i_schedulingPolicy, IntPtr i_selectorDelegateGCHandle, IntPtr i_installationStrategy, IntPtr i_settings);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CreateInstallation1(IntPtr self, SchedulingPolicy i_schedulingPolicy, IntPtr i_selectorDelegateGCHandle, IntPtr sorterDelegateGCHandle, IntPtr i_installationStrategy);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CreateInstallation2(IntPtr self, SchedulingPolicy i_schedulingPolicy, IntPtr i_selectorDelegateGCHandle, IntPtr sorterDelegateGCHandle, IntPtr i_installationStrategy, IntPtr i_settings);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CreateUninstallation(IntPtr self, IntPtr i_selectorDelegateGCHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CreateUninstallation0(IntPtr self, IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_Pause(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_Resume(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CancelAll(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CheckUpdate(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern UInt64 AssetManagerAdapter_ComputeRequiredDiskSpace(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CleanUp(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_Update(IntPtr self);


		/// <summary>
		/// Uses the static trampolines as the native callbacks, so each query's own selector or
		/// sorter reaches them only through the handle passed with that query.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public AssetManager(AssetManagerStrategy i_strategy)
			: this(i_strategy, Static_AssetSelector, Static_AssetSorter)
		{
		}

		/// <summary>
		/// Constructor for plain <see cref="AssetManager" />
		/// instances with no extensions that don't need to subclass this class.
		/// </summary>
		/// <param name="_self">
		/// Self pointer to the native instance that we construct this C#
		/// instance around. The lifetime of the C# instance should be bound
		/// to the lifetime of the native instance and locking is done by
		/// reference counting in C# (IDisposable) since the native destructor
		/// is protected.
		/// </param>
		[MethodImpl( MethodImplOptions.NoInlining )]
		internal AssetManager(IntPtr _self)
		{
			// Wraps an existing native manager: no delegate or weak handles are allocated, so
			// CloseHandle later only calls the native destructor for this instance.
			InitSelf(_self);
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal void InitSelf(IntPtr _self)
		{
			self = _self;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void CloseHandle()
		{
			// The native manager goes first, so no callback arrives through a handle freed below.
			if (self != IntPtr.Zero)
			{
				// Zeroing self right after the destructor keeps a second CloseHandle from
				// destroying the native manager twice.
				AssetManagerAdapter_Destruct(self);
				self = IntPtr.Zero;
			}
			if (mWeakHandle != IntPtr.Zero)
			{
				// Turns the stored pointer back into the weak handle so it can be released;
				// zeroing it afterwards keeps it from being freed twice.
				GCHandle.FromIntPtr(mWeakHandle).Free();
				mWeakHandle = IntPtr.Zero;
			}
			// These handles are unallocated for instances built around an existing pointer, so the
			// IsAllocated checks skip them there.
			if (m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction.IsAllocated)
			{
				m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction.Free();
			}
			if (m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction.IsAllocated)
			{
				m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction.Free();
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		void IDisposable.Dispose()
		{
			// Both the interface call and the public call go through the same once-only path.
			Dispose();
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Dispose()
		{
			// Dispose always passes true, so overrides of Dispose2 see disposing as true on this
			// path.
			OnDispose(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void OnDispose(Boolean disposing)
		{
			// Runs once: Dispose2 and the Disposing handlers still see the native manager alive.
			if (disposed)
			{
				return;
			}
			// The flag is set before any handler runs, so a Dispose call made from Dispose2 or a
			// Disposing handler returns at the check above.
			disposed = true;
			Dispose2(disposing);
			// Runs after Dispose2, so subclass cleanup comes before event handlers and both come
			// before CloseHandle.
			g?.Invoke();
			CloseHandle();
		}

		/// <summary>
		/// Empty hook for subclasses to release their own resources while the native manager is
		/// still alive.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		protected virtual void Dispose2(Boolean disposing)
		{
		}


		/// <summary>
		/// Static, so it works without a manager instance; the string is marshalled with the
		/// default rules for String.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void SetFileTypeExtension(FileType i_fileType, String i_value)
		{
			AssetManagerAdapter_SetFileTypeExtension(i_fileType, i_value);
		}

		/// <summary>
		/// Forwards to native code with no manager pointer, so it acts on no particular instance.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static void jasync_FlushEvents()
		{
			AssetManagerAdapter_jasync_FlushEvents();
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static void jasync_Scheduler_UpdateAllSchedulers()
		{
			AssetManagerAdapter_jasync_Scheduler_UpdateAllSchedulers();
		}

		
		/// <summary>
		/// Virtual, so a subclass can build its native object differently; whatever it does must
		/// leave self set, because the constructor passes self on next.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		internal virtual void ConstructNative(AssetManagerStrategy i_strategy, AssetSelectorFunction i_assetSelectorFunction, AssetSorterFunction i_assetSorterFunction)
		{
			// The delegates are rooted for the manager's lifetime, since native code keeps their function pointers.
			m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction = GCHandle.Alloc(i_assetSelectorFunction);
			m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction = GCHandle.Alloc(i_assetSorterFunction);
			// The strategy must already wrap a native object, since only its Self pointer is
			// handed over.
			self = AssetManagerAdapter_Construct_AssetManagerStrategyAdapter_AssetSelectorFunction_AssetSorterFunction(((INativeReference)i_strategy).Self, i_assetSelectorFunction, i_assetSorterFunction);
		}

		/// <summary>
		/// Keeps the selector callback given at construction reachable until CloseHandle frees it.
		/// </summary>
		private GCHandle
			m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction;
		
		/// <summary>
		/// Keeps the sorter callback given at construction reachable until CloseHandle frees it.
		/// </summary>
		private GCHandle
			m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction;


		/// <summary>
		/// The order matters: ConstructNative sets self, and SetWeakGCHandle then passes that
		/// pointer to native code.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		protected AssetManager(AssetManagerStrategy i_strategy, AssetSelectorFunction i_assetSelectorFunction, AssetSorterFunction i_assetSorterFunction)
		{
			ConstructNative(i_strategy, i_assetSelectorFunction, i_assetSorterFunction);
			// A weak handle lets native code reach this instance without keeping it alive;
			// CloseHandle frees it.
			SetWeakGCHandle(GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak)));
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected void SetWeakGCHandle(IntPtr i_weakHandle)
		{
			// Kept locally so CloseHandle can free the handle after the native manager is
			// destroyed.
			mWeakHandle = i_weakHandle;
			AssetManagerAdapter_SetWeakGCHandle(self, i_weakHandle);
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Terminate()
		{
			// Only forwards to native code; the wrapper and its handles stay in place until
			// Dispose.
			AssetManagerAdapter_Terminate(self);
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Update()
		{
			// Forwards one update call to the native manager; the managed side keeps no state for
			// it.
			AssetManagerAdapter_Update(self);
		}

		/// <summary>
		/// Starts the manager with its settings; the strategy hears the outcome.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public Result Initialize(Settings i_settings)
		{
			// Passes the settings' native pointer and wraps the native result, so the settings
			// object must already hold a native instance.
			return new Result(AssetManagerAdapter_Initialize(self, ((INativeReference)i_settings).Self));
		}

		public Boolean IsInitialized
		{
			// Read from native code on each access, with nothing cached on the managed side.
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return AssetManagerAdapter_IsInitialized(self); }
		}

		/// <summary>
		/// The version of the table of contents the manager has.
		/// </summary>
		public UInt32 Version
		{
			// Read from native code on each access, like IsInitialized.
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return AssetManagerAdapter_GetVersion(self); }
		}

		/// <summary>
		/// The failed result of the last initialization, or null.
		/// </summary>
		public Result MgrError { get; private set; }

		/// <summary>
		/// Null when MgrError is null, otherwise the code of the stored failed result.
		/// </summary>
		public ResultCode? MgrErrorStatus => MgrError?.Code;

		/// <summary>
		/// Starts the manager for a game's user and application, on the given table-of-contents
		/// version and, when one is given, on a forced server environment. A failure is kept in
		/// MgrError.
		/// </summary>
		public Result Init(object i_owner, string i_userId, UInt32 i_tocVersion, string i_googleBundle, string i_appleId, Environment? i_environment)
		{
			Settings settings = new Settings();
			// On iOS the client id is the Apple id; on every other platform it is the Google
			// bundle.
			settings.ClientId = PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.iOS ? i_appleId : i_googleBundle;
			settings.Platform = PlatformInfo.CurrentPlatform.ToString();
			// The version becomes its decimal text, e.g. 42 becomes "42".
			settings.GameVersion = i_tocVersion.ToString();
			// Without an environment the profile stays null.
			settings.Profile = i_environment?.ToString();
			// The user id is sent as the only device identifier.
			settings.SetDeviceIdentifiers(new[] { i_userId });
			Result result = Initialize(settings);
			// A successful call clears any failure kept from an earlier Init.
			MgrError = result.IsFailed ? result : null;
			return result;
		}

		/// <summary>
		/// Checks the server for a newer table of contents; the strategy hears the outcome.
		/// </summary>
		public Task<Result> DownloadToC() => Task.FromResult(Poll());

		[MethodImpl( MethodImplOptions.NoInlining )]
		public Result Poll()
		{
			// Each call starts a new check; the returned Result wraps whatever native code hands
			// back.
			return new Result(AssetManagerAdapter_CheckUpdate(self));
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public Result StopManager()
		{
			// Pauses the native manager rather than terminating it.
			return new Result(AssetManagerAdapter_Pause(self));
		}

		/// <summary>
		/// Fixed file name that TocUri resolves inside the mount folder.
		/// </summary>
		public string TocFile => "toc";

		/// <summary>
		/// The table of contents' file, as a URI.
		/// </summary>
		public string TocUri() => new Uri(Path.GetFullPath(FileInMountedDirectory(TocFile))).AbsoluteUri;

		/// <summary>
		/// Builds a new Toc around this manager on each read.
		/// </summary>
		public Toc TocVersion => new Toc(this);

		/// <summary>
		/// The mandatory assets of the table of contents.
		/// </summary>
		public AssetSet CurrentConfigData => GetAssets(CommonAssetSelector.IsMandatory, null);

		/// <summary>
		/// A zero pointer from native code gives null from PtrToStringAnsi, so the ?? turns it into
		/// an empty string.
		/// </summary>
		public static string DLCRootFolder => Marshal.PtrToStringAnsi(AssetManagerAdapter_GetDLCRootFolder()) ?? "";

		public static string CacheFolder
		{
			get
			{
				// Native code may write at most 1024 characters, the capacity passed on the next
				// line.
				StringBuilder buffer = new StringBuilder(1024);
				AssetManagerAdapter_GetCacheFolder(buffer, (UInt64)buffer.Capacity);
				return buffer.ToString();
			}
		}

		/// <summary>
		/// Bundles are mounted directly under the DLC root folder, with no per-name subfolder.
		/// </summary>
		public string NameBasedMountedBundlePath() => DLCRootFolder;

		/// <summary>
		/// E.g. for the file "toc" this gives the DLC root joined with "toc" by Path.Combine.
		/// </summary>
		public string FileInMountedDirectory(string i_file) => Path.Combine(NameBasedMountedBundlePath(), i_file);

		/// <summary>
		/// Path of the file named "mount" under the DLC root.
		/// </summary>
		public string DLCMountFile => FileInMountedDirectory("mount");

		/// <summary>
		/// Gives the same path as FileInMountedDirectory for the bundle name.
		/// </summary>
		public string MountedBundlePaths(string i_name) => FileInMountedDirectory(i_name);

		/// <summary>
		/// Downloaded bundles live under the cache folder, which is read from native code on each
		/// call.
		/// </summary>
		public string DownloadBundlePaths(string i_name) => Path.Combine(CacheFolder, i_name);

		/// <summary>
		/// The bundles of the set that are not installed.
		/// </summary>
		public IEnumerable<Bundle> ModifiedAssets(AssetSet i_assetSet) => i_assetSet.OfType<Bundle>().Where(b => !b.IsInstalled);

		/// <summary>
		/// Runs a full query without a sorter, so the lambda is called through Static_AssetSelector
		/// for each candidate and the first match in native order wins.
		/// </summary>
		public bool TryFindAsset(string i_name, out Asset o_asset)
		{
			o_asset = GetAssets(a => a.Name == i_name, null).FirstOrDefault();
			// False and a null asset when no asset has that name.
			return o_asset != null;
		}

		/// <summary>
		/// The assets the given one needs: the installer keeps none between assets.
		/// </summary>
		public List<Asset> Dependencies(Asset i_asset) => new List<Asset>();

		/// <summary>
		/// Installs the assets the selector picks, in the order the sorter gives (native order
		/// without one), driven by the installation strategy and queued by the scheduling policy.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public Installation CreateInstallation(SchedulingPolicy i_schedulingPolicy, AssetSelector i_selector, AssetSorter i_sorter, InstallationStrategy i_installationStrategy)
		{
			// The selector handle is always allocated, because both native overloads take it.
			GCHandle selectorHandle = GCHandle.Alloc(i_selector);
			// With no sorter a default handle stands in, which FreeQueryHandles recognises through
			// IsAllocated.
			GCHandle sorterHandle = i_sorter == null ? default(GCHandle) : GCHandle.Alloc(i_sorter);
			try
			{
				// The installation strategy must wrap a native object, since only its Self pointer
				// is passed.
				IntPtr strategy = ((INativeReference)i_installationStrategy).Self;
				// Picks the native overload by the sorter alone: without one, the call without a
				// sorter handle is used.
				return new Installation(i_sorter == null
					? AssetManagerAdapter_CreateInstallation(self, i_schedulingPolicy, GCHandle.ToIntPtr(selectorHandle), strategy)
					: AssetManagerAdapter_CreateInstallation1(self, i_schedulingPolicy, GCHandle.ToIntPtr(selectorHandle), GCHandle.ToIntPtr(sorterHandle), strategy));
			}
			finally
			{
				// Freed in finally, so the handles are released even when a native call or a
				// wrapper constructor throws.
				FreeQueryHandles(selectorHandle, sorterHandle);
			}
		}

		/// <summary>
		/// Uninstalls the assets the selector picks, in the order the sorter gives (native order
		/// without one).
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public Uninstallation CreateUninstallation(AssetSelector i_selector, AssetSorter i_sorter)
		{
			// Same handle pattern as CreateInstallation: the selector handle is always allocated
			// and the sorter handle only when a sorter is given.
			GCHandle selectorHandle = GCHandle.Alloc(i_selector);
			GCHandle sorterHandle = i_sorter == null ? default(GCHandle) : GCHandle.Alloc(i_sorter);
			try
			{
				// Without a sorter the native call that takes only the selector handle is used.
				return new Uninstallation(i_sorter == null
					? AssetManagerAdapter_CreateUninstallation(self, GCHandle.ToIntPtr(selectorHandle))
					: AssetManagerAdapter_CreateUninstallation0(self, GCHandle.ToIntPtr(selectorHandle), GCHandle.ToIntPtr(sorterHandle)));
			}
			finally
			{
				// Freed in finally, so the handles are released even when the native call throws.
				FreeQueryHandles(selectorHandle, sorterHandle);
			}
		}

		/// <summary>
		/// The assets the selector picks, in the order the sorter gives (native order without one).
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public AssetSet GetAssets(AssetSelector i_selector, AssetSorter i_sorter)
		{
			// Same handle pattern as CreateInstallation; CurrentConfigData and TryFindAsset also
			// go through here.
			GCHandle selectorHandle = GCHandle.Alloc(i_selector);
			GCHandle sorterHandle = i_sorter == null ? default(GCHandle) : GCHandle.Alloc(i_sorter);
			try
			{
				// Without a sorter the native call that takes only the selector handle is used.
				return new AssetSet(i_sorter == null
					? AssetManagerAdapter_GetAssets(self, GCHandle.ToIntPtr(selectorHandle))
					: AssetManagerAdapter_GetAssets0(self, GCHandle.ToIntPtr(selectorHandle), GCHandle.ToIntPtr(sorterHandle)));
			}
			finally
			{
				// Freed in finally, so the handles are released even when the native call throws.
				FreeQueryHandles(selectorHandle, sorterHandle);
			}
		}

		/// <summary>
		/// The query's delegates are needed only while native code runs the query.
		/// </summary>
		private static void FreeQueryHandles(GCHandle i_selectorHandle, GCHandle i_sorterHandle)
		{
			// Callers always allocate the selector handle, so it is freed without a check.
			i_selectorHandle.Free();
			// Skips the default handle that stands in when no sorter was given.
			if (i_sorterHandle.IsAllocated)
			{
				i_sorterHandle.Free();
			}
		}

		/// <summary>
		/// Native code asks whether a candidate belongs to a query: i_delegateHandle is the
		/// query's AssetSelector, and the candidate stays owned by native code.
		/// </summary>
		[MonoPInvokeCallback(typeof(AssetSelectorFunction))]
		private static bool Static_AssetSelector(IntPtr i_delegateHandle, IntPtr i_candidate)
		{
			// Turns the handle back into the query's delegate; this works only while the query's
			// handle is still allocated, that is, inside the native call.
			AssetSelector selector = (AssetSelector)GCHandle.FromIntPtr(i_delegateHandle).Target;
			// Each candidate is wrapped in a new Asset that only points at the native object.
			return selector(new Asset(i_candidate));
		}

		/// <summary>
		/// Native code asks whether the first asset goes before the second: i_delegateHandle is the
		/// query's AssetSorter.
		/// </summary>
		[MonoPInvokeCallback(typeof(AssetSorterFunction))]
		private static bool Static_AssetSorter(IntPtr i_delegateHandle, IntPtr i_first, IntPtr i_second)
		{
			// Resolved the same way as the selector, from the handle the query passed in.
			AssetSorter sorter = (AssetSorter)GCHandle.FromIntPtr(i_delegateHandle).Target;
			// Both assets are wrapped fresh on every comparison, so sorting n assets builds two
			// wrappers per comparison.
			return sorter(new Asset(i_first), new Asset(i_second));
		}

	}


}
