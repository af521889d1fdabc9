/*
 * Wraps a native uninstallation object in a managed class that owns its pointer, reports its state
 * flags and result, and raises started and finished notifications from native code as .NET events.
 * Construction either creates the native object or adopts an existing pointer; InitSelf then, once
 * only, makes a weak GC handle to the wrapper and registers four static callbacks, each rooted by
 * a GC handle, with the native side. The callbacks take the weak handle as their first argument,
 * resolve it to the wrapper, wrap the native event data, invoke subscribers and dispose the data.
 * Dispose tears down in a fixed order: Disposing subscribers, the subclass hook, native
 * destruction, then release of the GC handles. The file also declares the library's enums for
 * results, cancellation reasons, compression, file types and scheduling.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Manhattan
{


    
    

    /// <summary>
    /// Every instance method and property passes self to the native adapter, so the object must not
    /// be used once Dispose has cleared self.
    /// </summary>
    public class Uninstallation : IDisposable, INativeReference
    {
       /// <summary>
       /// Zero until InitSelf runs and again after Dispose; CloseHandle uses zero to mean nothing
       /// was registered.
       /// </summary>
       [DoNotSerialize] IntPtr self;

       // These members are here to bind the lifetime of callbacks to the
       // this instance, otherwise callbacks are going to die too early.
       Action m_disposing;
       /// <summary>
       /// Makes Dispose run its teardown only once; later calls do nothing.
       /// </summary>
       bool disposed;
        /// <summary>
        /// Allocated in OnInitSelf and released in CloseHandle, after the native object has been
        /// destroyed.
        /// </summary>
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction;
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction;
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction;
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction;
       /// <summary>
       /// Read by the static callbacks through the weak handle; a null field means the native
       /// notification is dropped.
       /// </summary>
       EventHandler<StartedEventData> m_onStarted;
       EventHandler<FinishedEventData> m_onFinished;

        /// <summary>
        /// Passed to native code as the callback context; being weak, it does not keep the wrapper
        /// alive on its own.
        /// </summary>
        IntPtr mWeakGCHandle;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern void UninstallationAdapter_Destruct(IntPtr self);
		
		/// <summary>
		/// Returns the pointer that the public constructor hands to InitSelf.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr UninstallationAdapter_Construct_();
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern void UninstallationAdapter_SetCallbackInformation(IntPtr self, IntPtr i_weakGCHandle, AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnStartedFunction i_onStartedFunction, OnFinishedFunction i_onFinishedFunction);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr UninstallationAdapter_Start(IntPtr self);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr UninstallationAdapter_Pause(IntPtr self);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr UninstallationAdapter_Resume(IntPtr self);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr UninstallationAdapter_Cancel(IntPtr self);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool UninstallationAdapter_GetIsActive(IntPtr self);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool UninstallationAdapter_GetIsPaused(IntPtr self);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool UninstallationAdapter_GetIsFinished(IntPtr self);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool UninstallationAdapter_GetIsCancelled(IntPtr self);
		
		/// <summary>
		/// Returns a native pointer that the Result property wraps on each read.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr UninstallationAdapter_GetResult(IntPtr self);


		/// <summary>
		/// Explicit implementation, so the pointer is reachable only through an INativeReference
		/// reference.
		/// </summary>
		[DoNotSerialize]
		IntPtr INativeReference.Self { [MethodImpl (MethodImplOptions.NoInlining)] get => self; }
        /// <summary>
        /// Raised first in Dispose, while the native object still exists, so handlers can still
        /// query it.
        /// </summary>
        protected event Action Disposing { [MethodImpl (MethodImplOptions.NoInlining)] add { m_disposing += value; } [MethodImpl (MethodImplOptions.NoInlining)] remove { m_disposing -= value; }}


		/// <summary>
		/// Adopts an existing native pointer instead of constructing a new one.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal Uninstallation(IntPtr _self)
		{
			InitSelf(_self);
		}

		/// <summary>
		/// Needs self to be set already, since SetCallbackInformation passes it to native code; the
		/// weak handle is made first because it is handed over with the callbacks.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void OnInitSelf()
		{
			mWeakGCHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak));

			// Native code may take a strong handle to keep this instance alive; each one is freed
			// through the free callback.
			m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction = GCHandle.Alloc((AllocStrongGCHandleFunction)Static_AllocStrongGCHandle);
			m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction = GCHandle.Alloc((FreeGCHandleFunction)Static_FreeGCHandle);
			m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction = GCHandle.Alloc((OnStartedFunction)Static_OnStarted);
			m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction = GCHandle.Alloc((OnFinishedFunction)Static_OnFinished);

			// The rooted delegates themselves are handed on, so their function pointers stay valid.
			SetCallbackInformation(mWeakGCHandle, (AllocStrongGCHandleFunction)m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.Target, (FreeGCHandleFunction)m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.Target, (OnStartedFunction)m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.Target, (OnFinishedFunction)m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.Target);
		}

		/// <summary>
		/// A second call with another pointer is ignored while self is non-zero.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void InitSelf (IntPtr _self)
		{
			// Only the first pointer is taken, so the callbacks are registered once.
			if (self == IntPtr.Zero)
			{
				self = _self;
				OnInitSelf();
			}
		}

		/// <summary>
		/// Releases the callback roots and the weak handle; the zero check skips everything when
		/// InitSelf never ran.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void CloseHandle()
		{
			if (self == IntPtr.Zero)
			{
				return;
			}
			foreach (GCHandle callbackHandle in new[] { m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction, m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction, m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction, m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction })
			{
				if (callbackHandle.IsAllocated)
				{
					callbackHandle.Free();
				}
			}
			// Zeroing the pointer after freeing keeps a later call from freeing the same handle
			// twice.
			if (mWeakGCHandle != IntPtr.Zero)
			{
				GCHandle.FromIntPtr(mWeakGCHandle).Free();
				mWeakGCHandle = IntPtr.Zero;
			}
		}


		/// <summary>
		/// Forwards to the public Dispose so both entry points share one teardown.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
void IDisposable.Dispose()
		{
			Dispose();
		}

		/// <summary>
		/// Order matters: subscribers and the subclass hook run before the native object is
		/// destroyed, and disposed is set only after teardown completes.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (!disposed)
			{
				m_disposing?.Invoke();
				Dispose2(true);
				// The native object goes before the callback roots, so no callback arrives through
				// a released delegate; CloseHandle needs self, so it is cleared last.
				UninstallationAdapter_Destruct(self);
				CloseHandle();
				self = IntPtr.Zero;
				disposed = true;
				// Tells the runtime not to finalize this instance, as its resources are already
				// released.
				GC.SuppressFinalize(this);
			}
		}

        /// <summary>
        /// Hook for subclasses, called with true from Dispose while the native object still exists.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        protected virtual void Dispose2 (bool disposing) {}

        /// <summary>
        /// Called from the public constructor, so an override runs before the derived class's
        /// constructor body; it must end by passing a pointer to InitSelf.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative()
        {
            InitSelf(UninstallationAdapter_Construct_());
        }

		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public Uninstallation()
		{
			ConstructNative();
		}

		
		/// <summary>
		/// Forwards the weak handle and the four callbacks to native code for the current self.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void SetCallbackInformation(IntPtr i_weakGCHandle, AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnStartedFunction i_onStartedFunction, OnFinishedFunction i_onFinishedFunction)
		{
			UninstallationAdapter_SetCallbackInformation(self, i_weakGCHandle, i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onStartedFunction, i_onFinishedFunction);
		}
		
		/// <summary>
		/// Each flag property queries the native object on every read; nothing is cached on the
		/// managed side.
		/// </summary>
		public bool IsActive { [MethodImpl (MethodImplOptions.NoInlining)] get { return UninstallationAdapter_GetIsActive(self); } }
			
		public bool IsPaused { [MethodImpl (MethodImplOptions.NoInlining)] get { return UninstallationAdapter_GetIsPaused(self); } }
			
		public bool IsFinished { [MethodImpl (MethodImplOptions.NoInlining)] get { return UninstallationAdapter_GetIsFinished(self); } }
			
		public bool IsCancelled { [MethodImpl (MethodImplOptions.NoInlining)] get { return UninstallationAdapter_GetIsCancelled(self); } }
			
		/// <summary>
		/// Each read wraps the native Result in a new Result object.
		/// </summary>
		public Result Result { [MethodImpl (MethodImplOptions.NoInlining)] get { return new Result(UninstallationAdapter_GetResult(self)); } }

        /// <summary>
        /// Subscribers are stored in the backing fields that Static_OnStarted and Static_OnFinished
        /// read.
        /// </summary>
        public event EventHandler<StartedEventData> OnStarted { [MethodImpl (MethodImplOptions.NoInlining)] add { m_onStarted += value; } [MethodImpl (MethodImplOptions.NoInlining)] remove { m_onStarted -= value; }}
        public event EventHandler<FinishedEventData> OnFinished { [MethodImpl (MethodImplOptions.NoInlining)] add { m_onFinished += value; } [MethodImpl (MethodImplOptions.NoInlining)] remove { m_onFinished -= value; }}
        

        #region Callback types
		/// <summary>
		/// Static, as MonoPInvokeCallback needs, so the instance is found through the weak handle.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(AllocStrongGCHandleFunction))]
		static IntPtr Static_AllocStrongGCHandle(IntPtr i_weakHandle)
		{
			// Allocates a normal (strong) handle to the weak handle's target; if the wrapper was
			// already collected the target is null and the new handle holds null. The caller
			// releases it through Static_FreeGCHandle.
			return GCHandle.ToIntPtr(GCHandle.Alloc(GCHandle.FromIntPtr(i_weakHandle).Target));
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(FreeGCHandleFunction))]
		static void Static_FreeGCHandle(IntPtr i_strongHandle)
		{
			// A zero pointer is ignored, so native code may pass an empty handle without effect.
			if (i_strongHandle != IntPtr.Zero)
			{
				GCHandle.FromIntPtr(i_strongHandle).Free();
			}
		}


		[MethodImpl (MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(OnStartedFunction))]
		static void Static_OnStarted(IntPtr i_weakHandle, IntPtr i_startedEventData)
		{
			// A collected wrapper or no subscriber drops the event; the event data is released
			// even when a handler throws.
			var wrapper = GCHandle.FromIntPtr(i_weakHandle).Target as Uninstallation;
			if (wrapper != null && wrapper.m_onStarted != null)
			{
				var eventData = new StartedEventData(i_startedEventData);
				try
				{
					wrapper.m_onStarted(wrapper, eventData);
				}
				finally
				{
					eventData.Dispose();
				}
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(OnFinishedFunction))]
		static void Static_OnFinished(IntPtr i_weakHandle, IntPtr i_finishedEventData)
		{
			// Same flow as Static_OnStarted: a collected wrapper or no subscriber drops the event,
			// and the data is disposed after the handlers even if one throws.
			var wrapper = GCHandle.FromIntPtr(i_weakHandle).Target as Uninstallation;
			if (wrapper != null && wrapper.m_onFinished != null)
			{
				var eventData = new FinishedEventData(i_finishedEventData);
				try
				{
					wrapper.m_onFinished(wrapper, eventData);
				}
				finally
				{
					eventData.Dispose();
				}
			}
		}
        #endregion

		/// <summary>
		/// These delegate types are marshalled to native code as function pointers; their
		/// parameters carry the weak handle and raw native pointers.
		/// </summary>
		public delegate IntPtr AllocStrongGCHandleFunction(IntPtr i_weakHandle);
		public delegate void FreeGCHandleFunction(IntPtr i_strongHandle);
		public delegate void OnFinishedFunction(IntPtr i_weakHandle, IntPtr i_finishedEventData);
		public delegate void OnStartedFunction(IntPtr i_weakHandle, IntPtr i_startedEventData);

		/// <summary>
		/// Handed to OnStarted subscribers; its backing object is disposed as soon as the handlers
		/// return, so data should be read during the call.
		/// </summary>
		public class StartedEventData
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			internal StartedEventData (IntPtr _self)
			{
				mImpl = new UninstallationStartedEventData_private(_self);
			}
			

			/// <summary>
			/// Holds the native event data; every public property reads through it.
			/// </summary>
			private UninstallationStartedEventData_private mImpl;
			public AssetSet Context { [MethodImpl (MethodImplOptions.NoInlining)] get { return mImpl.Context; } }

			
			/// <summary>
			/// Internal, so only the callback that created the data disposes it.
			/// </summary>
			[MethodImpl (MethodImplOptions.NoInlining)]
			internal void Dispose()
			{
				mImpl.Dispose();
			}

		}

		/// <summary>
		/// Handed to OnFinished subscribers with the outcome flags, result and cancellation reason;
		/// like StartedEventData, it is disposed once the handlers return.
		/// </summary>
		public class FinishedEventData
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			internal FinishedEventData (IntPtr _self)
			{
				mImpl = new UninstallationFinishedEventData_private(_self);
			}
			

			private UninstallationFinishedEventData_private mImpl;
			public AssetSet Context { [MethodImpl (MethodImplOptions.NoInlining)] get { return mImpl.Context; } }
			

			public bool IsCancelled { [MethodImpl (MethodImplOptions.NoInlining)] get { return mImpl.IsCancelled; } }
			
			public bool IsSucceeded { [MethodImpl (MethodImplOptions.NoInlining)] get { return mImpl.IsSucceeded; } }
			
			public bool IsFailed { [MethodImpl (MethodImplOptions.NoInlining)] get { return mImpl.IsFailed; } }
			
			public Result Result { [MethodImpl (MethodImplOptions.NoInlining)] get { return mImpl.Result; } }
			
			public CancellationReason CancellationReason { [MethodImpl (MethodImplOptions.NoInlining)] get { return mImpl.CancellationReason; } }

			
			[MethodImpl (MethodImplOptions.NoInlining)]
			internal void Dispose()
			{
				mImpl.Dispose();
			}

		}
	}
	/// <summary>
	/// Holds a static list of HandleRef entries, each with fields for a GC handle, its type, its
	/// pointer form and a reference count.
	/// </summary>
	static class GCHandleReferenceCounter
	{
        static List<HandleRef> s_antiGarbageCollectorList;

        [MethodImpl (MethodImplOptions.NoInlining)]
        static GCHandleReferenceCounter() {}


		class HandleRef
		{
			int m_referenceCount;
			GCHandle m_gcHandle;
			GCHandleType m_gcHandleType;
			IntPtr m_gcHandleIntPtr;
			public int ReferenceCount { [MethodImpl (MethodImplOptions.NoInlining)] set {} }
			public GCHandle GCHandle { [MethodImpl (MethodImplOptions.NoInlining)] set {} }
			public GCHandleType GCHandleType { [MethodImpl (MethodImplOptions.NoInlining)] set {} }
			public IntPtr GCHandleIntPtr { [MethodImpl (MethodImplOptions.NoInlining)] set {} }

			[MethodImpl (MethodImplOptions.NoInlining)]
			public HandleRef() {}
		}
	}
}

/*WrappedUninstallation_EmbeddedTypes*/
namespace Manhattan {
    /// <summary>
    /// First and Last alias the lowest and highest members so a range check needs no member names;
    /// here DoNotCancel is 0 and Cancel is 1.
    /// </summary>
    public enum CancelActiveInstallationsOption { First = 0, DoNotCancel = 0, Cancel, Last = Cancel }
    /// <summary>
    /// None is 0, Explicit 1, TOCUpdate 2 and Terminating 3, so a valid reason lies between First
    /// (0) and Last (3).
    /// </summary>
    public enum CancellationReason { First = 0, None = 0, Explicit, TOCUpdate, Terminating, Last = Terminating }
    public enum CompressionMethod { First = 0, None = 0, Lzma, Last = Lzma }
    /// <summary>
    /// Values run from PartialDownload (0) to MetaData (4) in declaration order.
    /// </summary>
    public enum FileType { First = 0, PartialDownload = 0, FullDownload, Decompressed, Installed, MetaData, Last = MetaData }
    public enum InstallationMethod { First = 0, Iris = 0, AppleODR, Last = AppleODR }
    /// <summary>
    /// No member has an explicit value, so OK is 0 and every error code is its position in
    /// declaration order; inserting a member shifts all later values.
    /// </summary>
    public enum ResultCode {
        OK, ErrorInternal, ErrorObtainingContext, ErrorInvalidParameter, ErrorInterruptsNotSupportedOnODR, ErrorInvalidClientId, ErrorInvalidPandoraURL, ErrorNotInitialized, ErrorInitializationFailed, ErrorInitializationInProgress, ErrorAlreadyInitialized,
        ErrorCheckUpdateInProgress, ErrorCombinedMetaDataFileMissing, ErrorInvalidMetaData, ErrorInvalidMetaDataForGameVersion, ErrorUpdatingMetaData, ErrorDownloadingMetaData,
        ErrorMissingIndex, ErrorInvalidIndex, ErrorInvalidTOC, ErrorInvalidHashFile,
        ErrorInvalidAsset, ErrorForbidden, ErrorAssetNotFoundOnServer, ErrorDownloadingAsset, ErrorInstallingAsset, ErrorDecompressingAsset, ErrorValidatingChunk, ErrorInvalidAssetData, ErrorInstallationInProgress, ErrorDeletionInProgress, ErrorAlreadyUninstalled, ErrorDeletingAsset,
        ErrorInvalidInput, ErrorInvalidAssetSet, ErrorInstallingAssetSet, ErrorEmptyAssetSet, ErrorDuplicateAsset, ErrorInstallationCancelled, ErrorDeletingAssetSet, ErrorInvalidInstallation, ErrorInvalidUninstallation, ErrorNotStarted, ErrorAlreadyStarted, ErrorFinished, ErrorAlreadyPaused, ErrorAlreadySubscribed, ErrorNotSubscribed,
        ErrorSerializing,
        ErrorDecompressing, ErrorDecompressingInvalidData, ErrorDecompressingAllocatingMemory, ErrorDecompressingInvalidCRC, ErrorDecompressingUnsupported, ErrorDecompressingInvalidParameter, ErrorDecompressingInputEOF, ErrorDecompressingOutputEOF, ErrorDecompressingReading, ErrorDecompressingWriting, ErrorDecompressingProgress, ErrorDecompressingFail, ErrorDecompressingThread, ErrorDecompressingInvalidArchive, ErrorDecompressingMissingArchive,
        ErrorFileDoesNotExist, ErrorOutOfSpace, ErrorReadingFile, ErrorWritingFile,
        ErrorNoConnection, ErrorSlowConnection, ErrorLocatingService, ErrorJAsync, ErrorJWeb,
    }
    /// <summary>
    /// No First or Last aliases here; PushFront is 0, PushNext 1 and PushBack 2.
    /// </summary>
    public enum SchedulingPolicy { PushFront = 0, PushNext, PushBack, }
    /// <summary>
    /// Highest is 0 and Lowest is 4, so a smaller value means a higher priority.
    /// </summary>
    public enum ThreadPriority { First = 0, Highest = 0, High, Normal, Low, Lowest, Last = Lowest}
}
