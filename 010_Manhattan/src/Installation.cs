/*
 * Wraps a native installation pointer in a managed object that starts, pauses, resumes and cancels
 * the install of an asset set, and raises started, progress and finished events in C#. On
 * construction the pointer is stored once, and five static callbacks are registered with native
 * code. Native code receives a weak GC handle to this wrapper as the callback context. Each
 * callback resolves that handle and returns early if the wrapper was collected or has no
 * subscribers; otherwise it wraps the native event data, invokes the handlers and disposes the
 * data. Register keeps wrappers in a static list until they finish, so that handle keeps a live
 * target. Dispose destroys the native object first and only then frees the handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Manhattan
{
// * ----------------------------------------------------------------------------------------- * //

public partial class Installation : System.IDisposable, INativeReference, System.IEquatable<Installation>
{
	#region P/Invoke

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern void InstallationAdapter_Destruct(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern void InstallationAdapter_SetCallbackInformation(System.IntPtr /* Installation* */ self, System.IntPtr /* IntPtr */ i_weakGCHandle, AllocStrongGCHandleFunction /* std::function */ i_allocStrongGCHandleFunction, FreeGCHandleFunction /* std::function */ i_freeGCHandleFunction, OnStartedFunction /* std::function */ i_onStartedFunction, OnProgressFunction /* std::function */ i_onProgressFunction, OnFinishedFunction /* std::function */ i_onFinishedFunction);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern void InstallationAdapter_SetIsRequired(System.IntPtr /* Installation* */ self, [MarshalAs(UnmanagedType.U1)] bool /* bool */ i_value);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern void InstallationAdapter_SetDownloadPriority(System.IntPtr /* Installation* */ self, float /* float */ i_value);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* AssetInstallationStrategy* */ InstallationAdapter_SetInstallationStrategy(System.IntPtr /* Installation* */ self, System.IntPtr /* AssetInstallationStrategy* */ i_installationStrategy);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* AssetSet* */ InstallationAdapter_GetAssets(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* Result* */ InstallationAdapter_Start(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* Result* */ InstallationAdapter_Pause(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* Result* */ InstallationAdapter_Resume(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* Result* */ InstallationAdapter_Cancel(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern ulong /* uint64 */ InstallationAdapter_ComputeRequiredDiskSpace(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	[return: MarshalAs(UnmanagedType.U1)]
	static extern bool /* bool */ InstallationAdapter_GetIsActive(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	[return: MarshalAs(UnmanagedType.U1)]
	static extern bool /* bool */ InstallationAdapter_GetIsPaused(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	[return: MarshalAs(UnmanagedType.U1)]
	static extern bool /* bool */ InstallationAdapter_GetIsFinished(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	[return: MarshalAs(UnmanagedType.U1)]
	static extern bool /* bool */ InstallationAdapter_GetIsCancelled(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* Result* */ InstallationAdapter_GetResult(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern CancellationReason /* CancellationReason::Type */ InstallationAdapter_GetCancellationReason(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern ulong /* uint64 */ InstallationAdapter_GetStartedTime(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern ulong /* uint64 */ InstallationAdapter_GetUpdatedTime(System.IntPtr /* Installation* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	[return: MarshalAs(UnmanagedType.U1)]
	static extern bool /* bool */ InstallationAdapter_IsEqual(System.IntPtr /* Installation* */ self, System.IntPtr /* Installation* */ i_installation);

	#endregion


	#region Lifetime Management

	/// <summary>
	/// Native installation pointer passed as the first argument of every adapter call; it is zero
	/// before InitSelf and after Dispose.
	/// </summary>
	[DoNotSerialize]
	System.IntPtr /* Installation* */ self;
	/// <summary>
	/// Set by Dispose so the native destructor runs at most once per wrapper.
	/// </summary>
	bool disposed;
	/// <summary>
	/// Normal handles on the five callback delegates, keeping each delegate reachable while native
	/// code holds its function pointer; CloseHandle frees them.
	/// </summary>
	GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction;
	GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction;
	GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction;
	GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction;
	GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction;
	/// <summary>
	/// Handler lists that the static callbacks read through the weak handle; when one is null, its
	/// callback returns without wrapping the event data.
	/// </summary>
	System.EventHandler<StartedEventData> mOnStarted;
	System.EventHandler<ProgressEventData> mOnProgress;
	System.EventHandler<FinishedEventData> mOnFinished;
	/// <summary>
	/// Weak handle to this wrapper, stored as an IntPtr and given to native code as callback
	/// context; being weak, it does not keep the wrapper alive, so callbacks find a null target
	/// once it is collected.
	/// </summary>
	System.IntPtr mWeakGCHandle;

	[DoNotSerialize]
	System.IntPtr /* Installation* */ INativeReference.Self
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return this.self;
		}
	}

	protected event System.Action Disposing;


	/// <summary>
	/// Used for pointers that come from native code; ForContext also builds its wrapper through
	/// here.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal Installation(System.IntPtr /* Installation* */ _self)
	{
		InitSelf(_self);
	}

	/// <summary>
	/// Runs from InitSelf only after self is set, because the native registration below needs that
	/// pointer.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnInitSelf()
	{
		this.mWeakGCHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak));

		// A new normal (strong) handle to the wrapper behind the weak handle argument is returned. Native
		// code can use it to keep the wrapper alive and later pass it to the free callback. Every
		// call makes a separate handle, so each one must be freed once.
		this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction = GCHandle.Alloc((AllocStrongGCHandleFunction)Installation.Static_AllocStrongGCHandle);
		this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction = GCHandle.Alloc((FreeGCHandleFunction)Installation.Static_FreeGCHandle);
		this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction = GCHandle.Alloc((OnStartedFunction)Installation.Static_OnStarted);
		this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction = GCHandle.Alloc((OnProgressFunction)Installation.Static_OnProgress);
		this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction = GCHandle.Alloc((OnFinishedFunction)Installation.Static_OnFinished);

		// The delegates are read back from their handles, so native code gets the very objects
		// those handles keep reachable.
		InstallationAdapter_SetCallbackInformation(self, this.mWeakGCHandle, (AllocStrongGCHandleFunction)this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.Target, (FreeGCHandleFunction)this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.Target, (OnStartedFunction)this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.Target, (OnProgressFunction)this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction.Target, (OnFinishedFunction)this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.Target);
	}

	/// <summary>
	/// Only the first call on a wrapper whose pointer is still zero stores the pointer and
	/// registers callbacks; later calls do nothing, so callbacks and handles are never made twice.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void InitSelf(System.IntPtr /* Installation* */ _self)
	{
		if (this.self == System.IntPtr.Zero)
		{
			this.self = _self;
			this.OnInitSelf();
		}
	}


	/// <summary>
	/// Frees the five delegate handles and the weak handle; the IsAllocated checks and zeroing the
	/// weak handle stop a repeat call from freeing twice. It returns at once when self is zero, so
	/// Dispose must call it before clearing self.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void CloseHandle()
	{
		if (this.self == System.IntPtr.Zero)
		{
			return;
		}
		if (this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.IsAllocated)
		{
			this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.Free();
		}
		if (this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.IsAllocated)
		{
			this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.Free();
		}
		if (this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.IsAllocated)
		{
			this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.Free();
		}
		if (this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction.IsAllocated)
		{
			this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction.Free();
		}
		if (this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.IsAllocated)
		{
			this.m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.Free();
		}
		if (this.mWeakGCHandle != System.IntPtr.Zero)
		{
			GCHandle.FromIntPtr(this.mWeakGCHandle).Free();
			this.mWeakGCHandle = System.IntPtr.Zero;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void System.IDisposable.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// Order matters: Disposing subscribers and Dispose2 see a live object, and the native
	/// installation is destroyed while the callback delegates it holds are still rooted. Only after
	/// that are the handles freed and self cleared. Any later call does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Dispose()
	{
		if (!this.disposed)
		{
			if (this.Disposing != null)
			{
				this.Disposing();
			}

			Dispose2(true);
			InstallationAdapter_Destruct(self);
			CloseHandle();
			this.self = System.IntPtr.Zero;
			this.disposed = true;

			// Suppress finalization.
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Hook for subclasses; it runs before the native object is destroyed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void Dispose2(bool disposing)
	{
	}
	#endregion

	/// <summary>
	/// Replaces the callback set that native code holds; this wrapper roots none of the delegates
	/// given here, so the caller has to keep them reachable.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void SetCallbackInformation(System.IntPtr /* IntPtr */ i_weakGCHandle, AllocStrongGCHandleFunction /* std::function */ i_allocStrongGCHandleFunction, FreeGCHandleFunction /* std::function */ i_freeGCHandleFunction, OnStartedFunction /* std::function */ i_onStartedFunction, OnProgressFunction /* std::function */ i_onProgressFunction, OnFinishedFunction /* std::function */ i_onFinishedFunction)
	{
		InstallationAdapter_SetCallbackInformation(self, i_weakGCHandle, i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onStartedFunction, i_onProgressFunction, i_onFinishedFunction);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetIsRequired([MarshalAs(UnmanagedType.U1)] bool /* bool */ i_value)
	{
		InstallationAdapter_SetIsRequired(self, i_value);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetDownloadPriority(float /* float */ i_value)
	{
		InstallationAdapter_SetDownloadPriority(self, i_value);
	}

	/// <summary>
	/// The strategy that takes this installation's assets through download and install.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetInstallationStrategy(InstallationStrategy i_installationStrategy)
	{
		// Only the strategy's native pointer is passed, so a null strategy throws
		// NullReferenceException here; the pointer the native call returns is not used.
		InstallationAdapter_SetInstallationStrategy(self, ((INativeReference)i_installationStrategy).Self);
	}

	/// <summary>
	/// The asset set being installed; each read wraps the native set in a new AssetSet.
	/// </summary>
	public AssetSet Assets
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// A wrapper made by ForContext returns the AssetSet it was made from; any other
			// wrapper builds a new AssetSet around the native pointer on each read.
			return mContext ?? new AssetSet(InstallationAdapter_GetAssets(self));
		}
	}

	/// <summary>
	/// Native constructor for an installation over an asset set; ForContext is its only caller.
	/// </summary>
	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* Installation* */ InstallationAdapter_Construct_AssetSetAdapter(System.IntPtr /* AssetSet* */ i_assetSet);

	/// <summary>
	/// The asset set a game asked this installation for, when it made it itself.
	/// </summary>
	private AssetSet mContext;

	/// <summary>
	/// Strong references to registered installations; while listed, the wrapper behind the weak
	/// handle can't be collected, so callbacks still find it. Every access locks the list itself.
	/// </summary>
	private static readonly System.Collections.Generic.List<Installation> sRegistered = new System.Collections.Generic.List<Installation>();

	/// <summary>
	/// An installation of the given asset set.
	/// </summary>
	public static Installation ForContext(AssetSet i_context)
	{
		// The object initializer sets mContext after the constructor has already registered
		// callbacks; from then on Assets returns i_context itself.
		return new Installation(InstallationAdapter_Construct_AssetSetAdapter(((INativeReference)i_context).Self)) { mContext = i_context };
	}

	/// <summary>
	/// Keeps the installation until it finishes, so its events reach the game.
	/// </summary>
	public static void Register(Installation i_installation)
	{
		lock (sRegistered)
			sRegistered.Add(i_installation);
		// The lambda captures this installation, so it removes exactly it when it finishes.
		// Registering the same one twice adds two entries and two handlers, and both entries go
		// when it finishes.
		i_installation.OnFinished += (sender, e) => { lock (sRegistered) sRegistered.Remove(i_installation); };
	}

	public enum InstallationState
	{
		NotInstalled,
		Downloaded,
		Installed,
		Failed,
	}

	/// <summary>
	/// Not installed until it finishes; then installed or failed, as its result says.
	/// </summary>
	public InstallationState State
	{
		get
		{
			// Not yet finished gives NotInstalled without reading Result. Finished with a Result
			// whose IsSucceeded is false gives Failed.
			if (!IsFinished)
				return InstallationState.NotInstalled;
			return Result.IsSucceeded ? InstallationState.Installed : InstallationState.Failed;
		}
	}

	/// <summary>
	/// A new GUID per wrapper, made here and not in native code, so two wrappers that Equals finds
	/// equal still have different Ids.
	/// </summary>
	public string Id { get; } = System.Guid.NewGuid().ToString();

	/// <summary>
	/// The bytes downloaded so far, as the last progress event told.
	/// </summary>
	public ulong Progress { get; private set; }

	/// <summary>
	/// True until native code reports the installation finished.
	/// </summary>
	public bool CanBeCancelled => !IsFinished;

	private Bundle mMainBundle;

	/// <summary>
	/// The first bundle of the asset set; a plain first asset is taken as a bundle of its name.
	/// </summary>
	public Bundle MainBundle
	{
		get
		{
			// Cached only once found; with an empty asset set it stays null, and the assets are
			// read again on the next access.
			if (mMainBundle == null)
			{
				Asset first = System.Linq.Enumerable.FirstOrDefault(Assets);
				// Example: a first asset that is a Bundle is used as it is; a plain asset named
				// "core" gives a new Bundle whose name is "core".
				mMainBundle = first as Bundle ?? (first == null ? null : new Bundle { name = first.Name });
			}
			return mMainBundle;
		}
	}

	/// <summary>
	/// Start, Pause, Resume and Cancel each wrap the native Result pointer they get back in a new
	/// Result.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public Result Start()
	{
		return new Result(InstallationAdapter_Start(self));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Result Pause()
	{
		return new Result(InstallationAdapter_Pause(self));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Result Resume()
	{
		return new Result(InstallationAdapter_Resume(self));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Result Cancel()
	{
		return new Result(InstallationAdapter_Cancel(self));
	}

	public bool IsActive
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return InstallationAdapter_GetIsActive(self);
		}
	}

	public bool IsPaused
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return InstallationAdapter_GetIsPaused(self);
		}
	}

	/// <summary>
	/// Read from native code on each access; State and CanBeCancelled both depend on it.
	/// </summary>
	public bool IsFinished
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return InstallationAdapter_GetIsFinished(self);
		}
	}

	public bool IsCancelled
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return InstallationAdapter_GetIsCancelled(self);
		}
	}

	/// <summary>
	/// A new Result wrapper on each read; State reads it only once the installation is finished.
	/// </summary>
	public Result Result
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			IntPtr _private__out = InstallationAdapter_GetResult(self);
			return new Result(_private__out);
		}
	}

	/// <summary>
	/// Stored in mOnStarted, which Static_OnStarted invokes with this wrapper as the sender.
	/// </summary>
	public event System.EventHandler<StartedEventData> OnStarted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
			mOnStarted += value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
			mOnStarted -= value;
		}
	}

	/// <summary>
	/// Stored in mOnProgress, which Static_OnProgress invokes after updating Progress.
	/// </summary>
	public event System.EventHandler<ProgressEventData> OnProgress
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
			mOnProgress += value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
			mOnProgress -= value;
		}
	}

	/// <summary>
	/// Stored in mOnFinished; Register adds a handler here that drops the wrapper from sRegistered.
	/// </summary>
	public event System.EventHandler<FinishedEventData> OnFinished
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
			mOnFinished += value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
			mOnFinished -= value;
		}
	}

	/// <summary>
	/// The native uint64 is turned into a DateTime by Epoch.DateTimeFromUInt64; UpdatedTime below
	/// does the same.
	/// </summary>
	public System.DateTime StartedTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			ulong _private__out = InstallationAdapter_GetStartedTime(self);
			return Epoch.DateTimeFromUInt64(_private__out);
		}
	}

	public System.DateTime UpdatedTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			ulong _private__out = InstallationAdapter_GetUpdatedTime(self);
			return Epoch.DateTimeFromUInt64(_private__out);
		}
	}

	/// <summary>
	/// Two wrappers are equal when native code finds their installations equal; null is never
	/// equal.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(Installation i_installation)
	{
		// Compares the two native pointers through the adapter; a null argument returns false
		// without a native call.
		return i_installation != null && InstallationAdapter_IsEqual(self, i_installation.self);
	}

		#region Types

	/// <summary>
	/// Data for the started event. It exists only while handlers run, because Static_OnStarted
	/// disposes it in a finally block, so handlers must not keep it.
	/// </summary>
	public class StartedEventData
	{
		private InstallationStartedEventData_private mImpl;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StartedEventData(IntPtr /* InstallationStartedEventData* */ _self)
		{
			mImpl = new InstallationStartedEventData_private(_self);
		}

		public AssetSet Context
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.Context;
			}
		}

		/// <summary>
		/// Destroys the native event data through mImpl.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Dispose()
		{
			mImpl.Dispose();
		}
	}

	/// <summary>
	/// If the wrapper behind the weak handle has been collected, the new handle has a null target.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[MonoPInvokeCallback(typeof(AllocStrongGCHandleFunction))]
	private static System.IntPtr Static_AllocStrongGCHandle(System.IntPtr /* IntPtr */ i_weakHandle)
	{
		return GCHandle.ToIntPtr(GCHandle.Alloc(GCHandle.FromIntPtr(i_weakHandle).Target));
	}

	/// <summary>
	/// Frees a handle made by Static_AllocStrongGCHandle; the IsAllocated check skips one that is
	/// not allocated.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[MonoPInvokeCallback(typeof(FreeGCHandleFunction))]
	static void Static_FreeGCHandle(System.IntPtr /* IntPtr */ strongHandle)
	{
		if (GCHandle.FromIntPtr(strongHandle).IsAllocated)
		{
			GCHandle.FromIntPtr(strongHandle).Free();
		}
	}


	/// <summary>
	/// Data for the progress event; Static_OnProgress disposes it once the handlers return.
	/// </summary>
	public class ProgressEventData
	{
		private InstallationProgressEventData_private mImpl;
		/// <summary>
		/// Starts as an empty progress object so the first Progress read has something to dispose.
		/// </summary>
		private AssetSetInstallationProgress mProgressCache = new AssetSetInstallationProgress();

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ProgressEventData(IntPtr /* InstallationProgressEventData* */ _self)
		{
			mImpl = new InstallationProgressEventData_private(_self);
		}

		public AssetSet Context
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.Context;
			}
		}

		public AssetSetInstallationProgress Progress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Each read disposes the object the previous read returned and fetches a new one.
				// A handler that reads Progress twice is left holding a disposed first result.
				mProgressCache.Dispose();
				mProgressCache = mImpl.Progress;
				return mProgressCache;
			}
		}

		/// <summary>
		/// Disposes both the native event data and the last progress object read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Dispose()
		{
			mImpl.Dispose();
			mProgressCache.Dispose();
		}

		public enum State : int
		{
			Running,
			Paused,
			Finished,
		}
	}

	/// <summary>
	/// Same flow as Static_OnStarted. It also copies the current value into the wrapper's Progress
	/// before the handlers run.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[MonoPInvokeCallback(typeof(OnProgressFunction))]
	static void Static_OnProgress(System.IntPtr /* IntPtr */ i_weakHandle, System.IntPtr /* InstallationProgressEventData* */ i_progressEventData)
	{
		var weakHandle = GCHandle.FromIntPtr(i_weakHandle);
		if (weakHandle.IsAllocated && weakHandle.Target != null)
		{
			var wrapper = (Installation)weakHandle.Target;
			if (wrapper.mOnProgress != null)
			{
				var eventData = new ProgressEventData(i_progressEventData);
				try
				{
					// Progress on the wrapper changes only when at least one progress handler is
					// subscribed, since otherwise no event data is built. This read also fills
					// mProgressCache, which the finally block disposes.
					wrapper.Progress = eventData.Progress.CurrentValue;
					wrapper.mOnProgress(wrapper, eventData);
				}
				finally
				{
					eventData.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Data for the finished event, disposed after the handlers return; each property forwards to
	/// the native data.
	/// </summary>
	public class FinishedEventData
	{
		private InstallationFinishedEventData_private mImpl;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal FinishedEventData(IntPtr /* InstallationFinishedEventData* */ _self)
		{
			mImpl = new InstallationFinishedEventData_private(_self);
		}

		public AssetSet Context
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.Context;
			}
		}

		public bool IsCancelled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.IsCancelled;
			}
		}

		public bool IsSucceeded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.IsSucceeded;
			}
		}

		public bool IsFailed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.IsFailed;
			}
		}

		public Result Result
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.Result;
			}
		}

		public CancellationReason CancellationReason
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mImpl.CancellationReason;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Dispose()
		{
			mImpl.Dispose();
		}
	}

	/// <summary>
	/// Called by native code with the weak handle given at registration as its first argument.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[MonoPInvokeCallback(typeof(OnStartedFunction))]
	static void Static_OnStarted(System.IntPtr /* IntPtr */ i_weakHandle, System.IntPtr /* InstallationStartedEventData* */ i_startedEventData)
	{
		var weakHandle = GCHandle.FromIntPtr(i_weakHandle);
		// Returns early when the wrapper has been collected, so a dropped wrapper raises nothing.
		if (weakHandle.IsAllocated && weakHandle.Target != null)
		{
			var wrapper = (Installation)weakHandle.Target;
			if (wrapper.mOnStarted != null)
			{
				// Built only when there are handlers; the finally block disposes it even if a
				// handler throws.
				var eventData = new StartedEventData(i_startedEventData);
				try
				{
					wrapper.mOnStarted(wrapper, eventData);
				}
				finally
				{
					eventData.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Runs the finished handlers, including the one Register adds to remove the wrapper from
	/// sRegistered.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[MonoPInvokeCallback(typeof(OnFinishedFunction))]
	static void Static_OnFinished(System.IntPtr /* IntPtr */ i_weakHandle, System.IntPtr /* InstallationFinishedEventData* */ i_finishedEventData)
	{
		var weakHandle = GCHandle.FromIntPtr(i_weakHandle);
		if (weakHandle.IsAllocated && weakHandle.Target != null)
		{
			var wrapper = (Installation)weakHandle.Target;
			if (wrapper.mOnFinished != null)
			{
				var eventData = new FinishedEventData(i_finishedEventData);
				try
				{
					wrapper.mOnFinished(wrapper, eventData);
				}
				finally
				{
					eventData.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Callback shapes passed to SetCallbackInformation; native code calls them through these
	/// signatures, so any change must match the native side.
	/// </summary>
	public delegate System.IntPtr AllocStrongGCHandleFunction(System.IntPtr i_weakHandle);
	public delegate void FreeGCHandleFunction(System.IntPtr i_weakHandle);
	public delegate void OnFinishedFunction(System.IntPtr i_weakHandle, System.IntPtr i_finishedEventData);
	public delegate void OnProgressFunction(System.IntPtr i_weakHandle, System.IntPtr i_progressEventData);
	public delegate void OnStartedFunction(System.IntPtr i_weakHandle, System.IntPtr i_startedEventData);

	#endregion
}

// * ----------------------------------------------------------------------------------------- * //

}
