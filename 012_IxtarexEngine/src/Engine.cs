/*
 * Exposes native engine objects and functions to managed code, bound by DllImport to "__Internal"
 * so the symbols are looked up in the running program rather than in a separate library. Every
 * class follows one scheme: a private IntPtr handle is stored by InitSelf and released at most
 * once by Dispose through that class's own _Destruct export, and only when autoDestroy was left
 * true. Many operations are static and reach native code without any handle, so they work even
 * when no instance exists. SyslogLogger and DeviceLogger also implement ILogger so that managed
 * log entries reach native logging. Their strings are copied into native memory with PointerHelper
 * and released right after each call returns.
 */
namespace Ixtarex.Engine
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using Ixtarex;
	using Ixtarex.Templates;

	/// <summary>
	/// Wraps one native handle with the dispose scheme that every class below repeats: InitSelf
	/// stores the pointer, and Dispose releases it once through IImageFactoryImpl_Destruct.
	/// </summary>
	public class IImageFactoryImpl : IDisposable, INativeReference
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="IImageFactoryImpl_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void IImageFactoryImpl_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="IImageFactoryImpl_GetInstance")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr IImageFactoryImpl_GetInstance();

		/// <summary>
		/// Native pointer, IntPtr.Zero until InitSelf runs and again after CloseHandle destroys the
		/// object; CloseHandle checks for zero, so Destruct is not called on an empty handle.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self;

		/// <summary>
		/// Explicit interface implementation, so the handle is reachable only by casting to
		/// INativeReference; after an owning Dispose it returns IntPtr.Zero.
		/// </summary>
		[TemplateIgnore(true)]
 		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.self;
			}
		}

		private Action disposingHandler;

		/// <summary>
		/// Stores a single handler rather than a list: add overwrites disposingHandler, and remove
		/// assigns the passed value too, so whichever accessor ran last decides what is stored.
		/// </summary>
		protected event Action Disposing { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				this.disposingHandler = value;
				if (this.disposingHandler != null) {
					new WeakReference(this);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				this.disposingHandler = value;
			}
		}

		/// <summary>
		/// Set by InitSelf; false means this wrapper does not own the native object, and Dispose
		/// leaves it alive.
		/// </summary>
		private bool autoDestroy;

		/// <summary>
		/// Set on the first CloseHandle whatever autoDestroy is, which makes every later Dispose
		/// call a no-op.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Calling it a second time replaces the stored pointer without destroying the one it held
		/// before.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Example: after InitSelf(p), the first call destroys p, zeroes self and sets disposed; a
		/// second call sees disposed and returns. After InitSelf(p, false), the first call only
		/// sets disposed and p stays alive.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (!this.disposed) {	
				if (this.autoDestroy) {
					if (this.self != IntPtr.Zero) {
						IImageFactoryImpl_Destruct(this.self);
						this.self = IntPtr.Zero;
					}
				}
				this.disposed = true;
			}
		}

		/// <summary>
		/// Forwards to the public Dispose, so a using block and a direct call take the same path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			this.CloseHandle();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}
	}

	/// <summary>
	/// Uses the same handle and dispose scheme as IImageFactoryImpl, plus a static switch that
	/// needs no instance; its Disposing accessors are empty, so handlers given to them are not
	/// stored.
	/// </summary>
	public class IrrFactory : IDisposable, INativeReference
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="IrrFactory_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void IrrFactory_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="IrrFactory_GetSkipColladaRootNodeChildren")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool IrrFactory_GetSkipColladaRootNodeChildren();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="IrrFactory_SetSkipColladaRootNodeChildren")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void IrrFactory_SetSkipColladaRootNodeChildren([MarshalAs(UnmanagedType.U1)] bool value);

		[TemplateIgnore(true)]
		private IntPtr self;

#pragma warning disable CS0169
		private Action dgi;
#pragma warning restore CS0169

		[TemplateIgnore(true)]
 		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.self;
			}
		}

		protected event Action Disposing { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		/// <summary>
		/// Write-only and static, so it sets state on the native side and not on any handle; the
		/// bool crosses as a single byte (U1).
		/// </summary>
		public static bool SkipColladaRootNodeChildren {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				IrrFactory_SetSkipColladaRootNodeChildren(value);
			}
		}

		private bool autoDestroy;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (!this.disposed) {	
				if (this.autoDestroy) {
					if (this.self != IntPtr.Zero) {
						IrrFactory_Destruct(this.self);
						this.self = IntPtr.Zero;
					}
				}
				this.disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			this.CloseHandle();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}
	}

	/// <summary>
	/// Handle wrapper with the shared dispose scheme; apart from Dispose and the interface handle,
	/// its only public member is the static DetachEnv.
	/// </summary>
	public class JNIUtils : IDisposable, INativeReference
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="JNIUtils_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void JNIUtils_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="JNIUtils_GetVM")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr JNIUtils_GetVM();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="JNIUtils_AttachEnv")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool JNIUtils_AttachEnv(IntPtr env);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="JNIUtils_DetachEnv")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void JNIUtils_DetachEnv();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="JNIUtils_GetClass")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr JNIUtils_GetClass(IntPtr i_class);

		[TemplateIgnore(true)]
		private IntPtr self;

		private Action disposingHandler;

		[TemplateIgnore(true)]
 		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.self;
			}
		}

		protected event Action Disposing { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				this.disposingHandler = value;
				if (this.disposingHandler != null) {
					new WeakReference(this);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				this.disposingHandler = value;
			}
		}

		private bool autoDestroy;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (!this.disposed) {	
				if (this.autoDestroy) {
					if (this.self != IntPtr.Zero) {
						JNIUtils_Destruct(this.self);
						this.self = IntPtr.Zero;
					}
				}
				this.disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			this.CloseHandle();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}

		/// <summary>
		/// Static and without a handle, so it can be called whether or not any JNIUtils object
		/// exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DetachEnv() {
			JNIUtils_DetachEnv();
		}
	}

	/// <summary>
	/// The native object is created by ConstructNative from an instance id. The broadcast controls
	/// are static and pass no handle, so they do not address a particular instance.
	/// </summary>
	public class LiveBroadcastComponent : IDisposable, INativeReference
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="LiveBroadcastComponent_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void LiveBroadcastComponent_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="LiveBroadcastComponent_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr LiveBroadcastComponent_Construct(int instanceId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="LiveBroadcastComponent_StartLiveBroadcast")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void LiveBroadcastComponent_StartLiveBroadcast();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="LiveBroadcastComponent_PauseLiveBroadcast")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void LiveBroadcastComponent_PauseLiveBroadcast();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="LiveBroadcastComponent_ResumeLiveBroadcast")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void LiveBroadcastComponent_ResumeLiveBroadcast();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="LiveBroadcastComponent_StopLiveBroadcast")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void LiveBroadcastComponent_StopLiveBroadcast();

		[TemplateIgnore(true)]
		private IntPtr self;

		private Action disposingHandler;

		[TemplateIgnore(true)]
 		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.self;
			}
		}

		protected event Action Disposing { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				this.disposingHandler = value;
				if (this.disposingHandler != null) {
					new WeakReference(this);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				this.disposingHandler = value;
			}
		}

		private bool autoDestroy;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (!this.disposed) {	
				if (this.autoDestroy) {
					if (this.self != IntPtr.Zero) {
						LiveBroadcastComponent_Destruct(this.self);
						this.self = IntPtr.Zero;
					}
				}
				this.disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			this.CloseHandle();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}

		/// <summary>
		/// Creates the native object for instanceId and keeps it with autoDestroy true, so Dispose
		/// destroys it. This class declares no constructor that calls it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(int instanceId) {
			InitSelf(LiveBroadcastComponent_Construct(instanceId));
		}

		/// <summary>
		/// None of the four broadcast controls pass arguments, and nothing in this class enforces
		/// an order among start, pause, resume and stop.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartLiveBroadcast() {
			LiveBroadcastComponent_StartLiveBroadcast();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PauseLiveBroadcast() {
			LiveBroadcastComponent_PauseLiveBroadcast();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResumeLiveBroadcast() {
			LiveBroadcastComponent_ResumeLiveBroadcast();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopLiveBroadcast() {
			LiveBroadcastComponent_StopLiveBroadcast();
		}
	}

	/// <summary>
	/// Static entry points for logging: one hands a managed callback to native code, the other sets
	/// crash-report keys. The instance side is only the shared handle and dispose scheme.
	/// </summary>
	public class Logger : IDisposable, INativeReference
	{
		/// <summary>
		/// Callback shape that native code invokes through SetLogFunction, with the level and two
		/// strings.
		/// </summary>
		public delegate void LogFunction(LogLevel logLevel, string category, string log);

		/// <summary>
		/// A lower number is more severe, from Fatal 0 to Debug 4; the callback receives these as
		/// their integer values.
		/// </summary>
		public enum LogLevel
		{
			Fatal = 0,
			Error = 1,
			Warning = 2,
			Info = 3,
			Debug = 4,
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="Logger_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void Logger_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="Logger_SetLogFunction")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void Logger_SetLogFunction(LogFunction logFunction);

		[TemplateIgnore(true)]
		private IntPtr self;

		private Action disposingHandler;

		[TemplateIgnore(true)]
 		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.self;
			}
		}

		protected event Action Disposing { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				this.disposingHandler = value;
				if (this.disposingHandler != null) {
					new WeakReference(this);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				this.disposingHandler = value;
			}
		}

		private bool autoDestroy;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (!this.disposed) {	
				if (this.autoDestroy) {
					if (this.self != IntPtr.Zero) {
						Logger_Destruct(this.self);
						this.self = IntPtr.Zero;
					}
				}
				this.disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			this.CloseHandle();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}

		/// <summary>
		/// The delegate is marshaled to a native function pointer. Nothing in this class keeps a
		/// reference to logFunction, so how long it lives rests with the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLogFunction(LogFunction logFunction) {
			Logger_SetLogFunction(logFunction);
		}

		/// <summary>
		/// Sets a custom key that the crash reporter attaches to every report from then on.
		/// </summary>
		public static void SetCrashlyticsValue(Ixtarex.Logs.Crashlytics.Category category, string value) {
			// The key is category.ToString(), and the value is passed on as given.
			Game.Firebase.FirebaseCrashlytics.SetCustomKey(category.ToString(), value);
		}
	}

	/// <summary>
	/// Creates its native object in the constructor and forwards each LogEntry to it through
	/// Syslog, numbering entries per instance.
	/// </summary>
	public class SyslogLogger : IDisposable, INativeReference, Ixtarex.Logs.ILogger
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="SyslogLogger_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void SyslogLogger_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="SyslogLogger_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr SyslogLogger_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="SyslogLogger_Syslog")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void SyslogLogger_Syslog(IntPtr self, int priority, IntPtr log);

		[TemplateIgnore(true)]
		private IntPtr self;

		private Action disposingHandler;

		/// <summary>
		/// Per-instance counter, pre-incremented in EntryAdded, so the first entry is tagged "(1)"
		/// and the second "(2)".
		/// </summary>
		private int sequence;

		[TemplateIgnore(true)]
 		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.self;
			}
		}

		protected event Action Disposing { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				this.disposingHandler = value;
				if (this.disposingHandler != null) {
					new WeakReference(this);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				this.disposingHandler = value;
			}
		}

		private bool autoDestroy;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (!this.disposed) {	
				if (this.autoDestroy) {
					if (this.self != IntPtr.Zero) {
						SyslogLogger_Destruct(this.self);
						this.self = IntPtr.Zero;
					}
				}
				this.disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			this.CloseHandle();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}

		/// <summary>
		/// Virtual and called from the constructor, so an override in a derived class runs before
		/// that class's own constructor body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative() {
			InitSelf(SyslogLogger_Construct());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SyslogLogger() {
			ConstructNative();
		}

		/// <summary>
		/// Copies log into native memory, passes it with this instance's handle, and releases it
		/// with PointerHelper.Free once the native call returns, so native code cannot keep using
		/// that pointer afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Syslog(int priority, string log) {
			var log_ = Utils.PointerHelper.PointerFromString(log);

			SyslogLogger_Syslog(this.self, priority, log_);

			Utils.PointerHelper.Free(log_);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(Ixtarex.Logs.LogEntry entry) {
			// The priority is shifted down by one and clamped at zero: Priority 3 becomes 2, and 0
			// becomes -1 and then 0. The text gets the sequence prefix, for example "(1) started",
			// and is then encoded with Encoding.Default and the bytes decoded as UTF-8.
			this.Syslog(Math.Max(0, entry.Priority - 1), Encoding.UTF8.GetString(Encoding.Default.GetBytes("(" + ++this.sequence + ") " + entry.Message)));
		}
	}

	/// <summary>
	/// Has no native constructor here, so self is set only through InitSelf. Logging goes through
	/// the static Log, which needs no handle at all.
	/// </summary>
	public class DeviceLogger : IDisposable, INativeReference, Ixtarex.Logs.ILogger
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="DeviceLogger_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void DeviceLogger_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="DeviceLogger_Log")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void DeviceLogger_Log(IntPtr log);

		[TemplateIgnore(true)]
		private IntPtr self;

		private Action disposingHandler;

		[TemplateIgnore(true)]
 		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.self;
			}
		}

		protected event Action Disposing { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				this.disposingHandler = value;
				if (this.disposingHandler != null) {
					new WeakReference(this);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				this.disposingHandler = value;
			}
		}

		private bool autoDestroy;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (!this.disposed) {	
				if (this.autoDestroy) {
					if (this.self != IntPtr.Zero) {
						DeviceLogger_Destruct(this.self);
						this.self = IntPtr.Zero;
					}
				}
				this.disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			this.CloseHandle();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}

		/// <summary>
		/// The device log has no levels: an error goes out as any other line.
		/// </summary>
		public static void LogError(string log) {
			Log(log);
		}

		/// <summary>
		/// Static, and uses the same copy, call and release sequence as SyslogLogger.Syslog, but
		/// with no handle or priority.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Log(string log) {
			var log_ = Utils.PointerHelper.PointerFromString(log);

			DeviceLogger_Log(log_);

			Utils.PointerHelper.Free(log_);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(Ixtarex.Logs.LogEntry entry) {
			// Only entry.Message is forwarded: the priority is dropped, and there is no sequence
			// prefix as in SyslogLogger.
			DeviceLogger.Log(entry.Message);
		}
	}
}
