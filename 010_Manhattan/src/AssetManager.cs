using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace Manhattan
{

	public class AssetManager : IDisposable, INativeReference
	{

		/// <summary>
		/// This is a managed handle to the managed instance. It is needed by the
		/// native instance which cannot do proper GCHandle instantiation since it
		/// is unmanaged.
		/// </summary>
		private IntPtr mWeakHandle;
		
		[DoNotSerialize]
		private IntPtr
			self;

		[DoNotSerialize]
		IntPtr INativeReference.Self { [MethodImpl( MethodImplOptions.NoInlining )] get { return self; } }

		private Action
			g;

		private Boolean
			disposed;

		protected event Action Disposing { [MethodImpl( MethodImplOptions.NoInlining )] add { } [MethodImpl( MethodImplOptions.NoInlining )] remove { } }


        /// <summary>
        /// Signature of delegates used to select assets in <see cref="AssetManager" /> queries.
        /// </summary>
        public delegate bool AssetSelectorFunction(IntPtr i_delegateHandle, IntPtr i_candidate);

        /// <summary>
        /// Signature of delegates used to sort assets in <see cref="AssetManager" /> queries.
        /// </summary>
        public delegate bool AssetSorterFunction(IntPtr i_delegateHandle, IntPtr i_first, IntPtr i_second);
        
		
        /// <summary>
        /// Every import uses "__Internal", so its symbol is resolved in the running executable
        /// rather than in a separately loaded library. Cdecl must match how the native functions
        /// are exported, or the stack is left unbalanced.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
        private static extern void AssetManagerAdapter_Destruct(IntPtr self);

		/// <summary>
		/// The result is an IntPtr rather than a string. Declaring it as string would make the
		/// marshaler free the returned native buffer, which this side does not own.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetDLCRootFolder();

		/// <summary>
		/// This import and the other static calls up to the constructor import take no instance
		/// pointer. They can therefore run before any AssetManager exists and are not tied to a
		/// single native instance.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern UInt32 AssetManagerAdapter_GetProtocolVersion();

		/// <summary>
		/// The caller allocates the builder and passes its capacity as the second argument. The two
		/// must agree, or native code may write past the buffer. LPStr copies single-byte
		/// characters back into the builder.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern Int32 AssetManagerAdapter_GetCacheFolder([MarshalAs(UnmanagedType.LPStr)]StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern Int32 AssetManagerAdapter_GetDocumentsFolder([MarshalAs(UnmanagedType.LPStr)]StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern Int32 AssetManagerAdapter_GetFileTypeExtension(FileType i_fileType, [MarshalAs(UnmanagedType.LPStr)]StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

		/// <summary>
		/// The string argument is marshaled as a narrow, null-terminated copy that is valid only
		/// for the duration of the call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_SetFileTypeExtension(FileType i_fileType, String i_value);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_jasync_FlushEvents();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_jasync_Scheduler_UpdateAllSchedulers();

        /// <summary>
        /// The marshaler turns each delegate into a native function pointer that stays valid only
        /// while the delegate object is alive. The two GCHandle fields declared further down exist
        /// to keep both delegates reachable for as long as native code may call them.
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
		/// The native side returns a one-byte bool. Default Boolean marshaling reads a four-byte
		/// BOOL, so without U1 the extra bytes could turn false into true. The other Boolean
		/// imports below follow the same rule.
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

		/// <summary>
		/// Selector and sorter arguments are GCHandle values converted to IntPtr, not function
		/// pointers. Native code passes them back as the first argument of the callback. Each
		/// handle must stay allocated until native code is done with it.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetAsset(IntPtr self, IntPtr i_selectorDelegateGCHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetAssets(IntPtr self, IntPtr i_selectorDelegateGCHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_GetAssets0(IntPtr self, IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle);

		/// <summary>
		/// These numbered overloads differ only in which optional pointers they take: a sorter
		/// handle, settings, or both. All of them need a selector handle.
		/// </summary>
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

		/// <summary>
		/// The size is returned as an unsigned 64-bit count, so it cannot be negative. Narrowing it
		/// to a 32-bit type would truncate large values.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern UInt64 AssetManagerAdapter_ComputeRequiredDiskSpace(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern IntPtr AssetManagerAdapter_CleanUp(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl( MethodImplOptions.NoInlining )]
		private static extern void AssetManagerAdapter_Update(IntPtr self);


		[MethodImpl( MethodImplOptions.NoInlining )]
		public AssetManager(AssetManagerStrategy i_strategy)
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
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal void InitSelf(IntPtr _self)
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void CloseHandle()
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		void IDisposable.Dispose()
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Dispose()
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void OnDispose(Boolean disposing)
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected virtual void Dispose2(Boolean disposing)
		{
		}


		/// <summary>
		/// There is no self pointer, so the extension setting is process-wide rather than per
		/// manager.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void SetFileTypeExtension(FileType i_fileType, String i_value)
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static void jasync_FlushEvents()
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static void jasync_Scheduler_UpdateAllSchedulers()
		{
		}

		
		[MethodImpl( MethodImplOptions.NoInlining )]
		internal virtual void ConstructNative(AssetManagerStrategy i_strategy, AssetSelectorFunction i_assetSelectorFunction, AssetSorterFunction i_assetSorterFunction)
		{
		}

		/// <summary>
		/// While this handle is allocated, the selector delegate given to the native constructor
		/// cannot be collected. If it were freed earlier, native code would call through a dangling
		/// function pointer.
		/// </summary>
		private GCHandle
			m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction;
		
		/// <summary>
		/// This is the same rule as the selector handle, applied to the sorter delegate.
		/// </summary>
		private GCHandle
			m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction;


		[MethodImpl( MethodImplOptions.NoInlining )]
		protected AssetManager(AssetManagerStrategy i_strategy, AssetSelectorFunction i_assetSelectorFunction, AssetSorterFunction i_assetSorterFunction)
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected void SetWeakGCHandle(IntPtr i_weakHandle)
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Terminate()
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Update()
		{
		}

	}


}
