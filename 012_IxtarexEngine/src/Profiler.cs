/*
 * Wraps a native profiler reached through P/Invoke into "__Internal", giving managed code nested
 * profiler events, timed scopes, allocation records and a sent-bits counter. Most public static
 * methods carry Conditional("ENABLE_PROFILER") and forward to protected *_private methods. Those
 * methods either pass pointers straight through or copy strings into native memory for the length
 * of one native call. EventType objects register in a shared concurrent dictionary by context.
 * Once Init has handed EventTypesDelegate to native code, the native side can switch them on or
 * off by context. ScopedEvent and TimedScope pair a push at construction with a pop on Dispose, so
 * they belong in using statements.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// An instance only carries a native handle and its disposal; everything event-related is
	/// static and needs no instance.
	/// </summary>
	public class Profiler : IDisposable, INativeReference
	{
		private class MemoryAllocator
		{
			private uint allocator;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MemoryAllocator(uint allocator)
			{
				this.allocator = allocator;
			}
		}

		/// <summary>
		/// A named switch over event pushes: its pushes reach the native profiler only while
		/// enabled, and the native side can flip that flag through EventTypesDelegate by matching
		/// context.
		/// </summary>
		public class EventType : IDisposable
		{
			private readonly string context;

			/// <summary>
			/// Not readonly: written by the constructor and later by EventTypesDelegate through
			/// Enabled.
			/// </summary>
			private bool enabled;

			private readonly IntPtr self;

			public string Context
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return context; }
			}

			/// <summary>
			/// Setter only, so outside code can switch the type but cannot read its state; the
			/// field is read only by the PushEvent and PopEvent overloads.
			/// </summary>
			internal bool Enabled
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					enabled = value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal EventType(string context, bool enabled)
			{
				this.context = context;
				this.enabled = enabled;
				// The native copy of the context made by CreateString is handed over and not freed
				// here, unlike the one-call copies made by the PushEvent_private overloads.
				self = Profiler_CreateEventType(CreateString(context), enabled);
				// A null context is not registered, since the dictionary does not accept a null
				// key; a second type with the same context replaces the first in the registry, so
				// the native switch then reaches only the newest one.
				if (context != null)
					allEventTypes[context] = this;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IDisposable.Dispose()
			{
				// Only the registry entry is removed, by context; if a later type replaced this
				// one under the same context, that later entry is the one removed.
				if (context != null)
					allEventTypes.TryRemove(context, out _);
			}

			/// <summary>
			/// When ENABLE_PROFILER is undefined where this is called, the C# compiler drops the
			/// call and does not evaluate its arguments; when it is defined, a disabled type skips
			/// the native push.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Conditional("ENABLE_PROFILER")]
			public void PushEvent(string eventName, string description = null)
			{
				if (enabled)
					PushEvent_private(eventName, description);
			}

			/// <summary>
			/// The pointers go to native code unchanged; the caller keeps them alive and frees
			/// them, for example by taking them from CreateString.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Conditional("ENABLE_PROFILER")]
			public void PushEvent(IntPtr eventName, IntPtr description)
			{
				if (enabled)
					PushEvent_private(eventName, description);
			}

			/// <summary>
			/// Reads the flag at pop time, not the value it had at the matching push.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Conditional("ENABLE_PROFILER")]
			public void PopEvent()
			{
				if (enabled)
					PopEvent_private();
			}

			/// <summary>
			/// No event type: what a type is until it is added.
			/// </summary>
			public static readonly EventType None = null;
		}

		/// <summary>
		/// Pushes in the constructor and pops once on Dispose; pushed keeps a second Dispose, and a
		/// default(ScopedEvent) that never pushed, from popping. Being a struct, every copy carries
		/// its own pushed flag, so disposing two copies pops twice.
		/// </summary>
		public struct ScopedEvent : IDisposable
		{
			private bool pushed;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ScopedEvent([CallerMemberName] string eventName = null)
			{
				PushEvent_private(eventName);
				pushed = true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IDisposable.Dispose()
			{
				if (pushed)
					PopEvent_private();
				pushed = false;
			}
		}

		/// <summary>
		/// Times a block with a Stopwatch and logs a warning on Dispose when it ran past threshold
		/// milliseconds, optionally wrapping the block in a profiler event.
		/// </summary>
		public struct TimedScope : IDisposable
		{
			private string name;

			private Stopwatch sw;

			private long threshold;

			private bool pushEvent;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public TimedScope(string name, bool pushEvent = true, long threshold = 200L)
				: this()
			{
				this.name = name;
				this.pushEvent = pushEvent;
				this.threshold = threshold;
				if (pushEvent)
					PushEvent_private(name);
				// The stopwatch starts after the push, so the native push is not part of the
				// measured time.
				sw = Stopwatch.StartNew();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IDisposable.Dispose()
			{
				// A default TimedScope, or one already disposed, has no stopwatch and does
				// nothing.
				if (sw == null)
					return;
				// Stopped first, so the time excludes the pop and the log; with the default
				// threshold of 200, a 250 ms scope logs "name took 250 ms", while exactly 200 ms
				// logs nothing because the test is strict.
				sw.Stop();
				// The event is closed before the warning is written, so the logging falls outside
				// it.
				if (pushEvent)
					PopEvent_private();
				// A scope that ran longer than its threshold (in milliseconds) is reported.
				if (sw.ElapsedMilliseconds > threshold)
					Ixtarex.Logs.Log.Warning(name + " took " + sw.ElapsedMilliseconds + " ms");
				// Clearing the stopwatch makes a second Dispose on this copy return early.
				sw = null;
			}
		}

		/// <summary>
		/// Signature of the callback native code uses to switch event types by context; U1 marshals
		/// the bool as one byte.
		/// </summary>
		public delegate void EventTypesFunction(string context, [MarshalAs(UnmanagedType.U1)] bool enabled);

		public delegate void ProfileFunctionDelegate();

		public struct SceneStats
		{
			public uint TriangleCount;

			public uint VertexCount;

			public uint IndexCount;
		}

		[TemplateIgnore(true)]
		private IntPtr self;

		private Action onDisposing;

		/// <summary>
		/// False until InitSelf sets it; while false, Dispose does nothing.
		/// </summary>
		private bool autoDestroy;

		/// <summary>
		/// Set by CloseHandle before the native object is destroyed; Dispose checks it so the
		/// handle is closed at most once.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Makes Init register its callback only once.
		/// </summary>
		private static bool initialized;

		private static EventTypesFunction OnEventTypesDelegate;

		/// <summary>
		/// Maps each context to its EventType; the EventType constructor fills it, and
		/// EventTypesDelegate reads it to find the type to switch.
		/// </summary>
		private static ConcurrentDictionary<string, EventType> allEventTypes;

		public static readonly EventType DefaultEventType;

		/// <summary>
		/// The events of the world's physics step, and the number of its last frame.
		/// </summary>
		public static readonly PhysicsEvents UpdatePhysics = new PhysicsEvents();

		/// <summary>
		/// Exposes stages of the physics step as IDisposable event scopes and stores the frame
		/// number it is given.
		/// </summary>
		public class PhysicsEvents
		{
			public int Frame { get; private set; }

			/// <summary>
			/// An event around a stage of the step, ended by Dispose.
			/// </summary>
			public IDisposable Start(string eventName)
			{
				// The ScopedEvent is boxed into the returned IDisposable, so repeated Dispose
				// calls act on one box and pop only once.
				return new ScopedEvent(eventName);
			}

			public void PhysicsFrame(int frame)
			{
				this.Frame = frame;
			}
		}

		/// <summary>
		/// A native copy of the text, kept for the program's life, for the native profiler's events.
		/// </summary>
		public static IntPtr CreateString(string text)
		{
			// A null text yields IntPtr.Zero; callers that need the text for one call only free
			// the result with Marshal.FreeHGlobal.
			return Marshal.StringToHGlobalAnsi(text);
		}

		private static PassThroughPostProcess passThroughPostProcess;

		/// <summary>
		/// Explicit interface member: the handle is reachable only through an INativeReference
		/// reference.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		/// <summary>
		/// Handlers run from CloseHandle before the native object is destroyed, so they can still
		/// use the handle.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				onDisposing += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				onDisposing -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// With no handle nothing happens and disposed stays false, so an instance from the
			// public constructor that never got a handle is left untouched.
			if (self != IntPtr.Zero)
			{
				// Marked first, so a Dispose call reentering from a handler finds disposed set and
				// returns.
				disposed = true;
				onDisposing?.Invoke();
				Profiler_Destruct(self);
				// Zeroed so later calls see no handle.
				self = IntPtr.Zero;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Runs at most once, and only for an object that owns its native handle; with
			// autoDestroy false, the native object is left alone.
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_Destruct(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OpenTALROLINDebugger()
		{
			Profiler_OpenTALROLINDebugger();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_OpenTALROLINDebugger")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_OpenTALROLINDebugger();

		/// <summary>
		/// The ANSI copy lives only for the native call and is freed right after it returns; a null
		/// name becomes IntPtr.Zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PushEvent_private(string name)
		{
			var nameRef = CreateString(name);
			Profiler_PushEvent_private(nameRef);
			Marshal.FreeHGlobal(nameRef);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_PushEvent_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_PushEvent_private(IntPtr name);

		/// <summary>
		/// The pointer is passed through; ownership stays with the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PushEvent_private(IntPtr eventName)
		{
			Profiler_PushEvent_private0(eventName);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_PushEvent_private0")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_PushEvent_private0(IntPtr eventName);

		/// <summary>
		/// Both copies are made before the call and freed after it; a null description, the default
		/// of EventType.PushEvent, becomes IntPtr.Zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PushEvent_private(string name, string description)
		{
			var nameRef = CreateString(name);
			var descriptionRef = CreateString(description);
			Profiler_PushEvent_private1(nameRef, descriptionRef);
			Marshal.FreeHGlobal(nameRef);
			Marshal.FreeHGlobal(descriptionRef);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_PushEvent_private1")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_PushEvent_private1(IntPtr name, IntPtr description);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PushEvent_private(IntPtr eventName, IntPtr eventDescription)
		{
			Profiler_PushEvent_private2(eventName, eventDescription);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_PushEvent_private2")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_PushEvent_private2(IntPtr eventName, IntPtr eventDescription);

		/// <summary>
		/// Shared by every pop path: ScopedEvent, TimedScope, EventType and the static PopEvent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PopEvent_private()
		{
			Profiler_PopEvent_private();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_PopEvent_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_PopEvent_private();

		/// <summary>
		/// Uses the same one-call string copy as PushEvent_private(string).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void AddTimeEvent_private(string name)
		{
			var nameRef = CreateString(name);
			Profiler_AddTimeEvent_private(nameRef);
			Marshal.FreeHGlobal(nameRef);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_AddTimeEvent_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_AddTimeEvent_private(IntPtr name);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void Start_private()
		{
			Profiler_Start_private();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_Start_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_Start_private();

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void Stop_private()
		{
			Profiler_Stop_private();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_Stop_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_Stop_private();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_IsEnabled_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Profiler_IsEnabled_private();

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetEliminateRaster_private([MarshalAs(UnmanagedType.U1)] bool value)
		{
			Profiler_SetEliminateRaster_private(value);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_GetEliminateRaster_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Profiler_GetEliminateRaster_private();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_SetEliminateRaster_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_SetEliminateRaster_private([MarshalAs(UnmanagedType.U1)] bool value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetEliminateDrawCalls_private([MarshalAs(UnmanagedType.U1)] bool value)
		{
			Profiler_SetEliminateDrawCalls_private(value);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_GetEliminateDrawCalls_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Profiler_GetEliminateDrawCalls_private();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_SetEliminateDrawCalls_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_SetEliminateDrawCalls_private([MarshalAs(UnmanagedType.U1)] bool value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_GetStats")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_GetStats(IntPtr gameObject, IntPtr ret);

		/// <summary>
		/// Passes address, size and line as given and copies only the name, which is freed after
		/// the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void RegisterAllocation_private(uint adress, string name, uint size, uint line)
		{
			var nameRef = CreateString(name);
			Profiler_RegisterAllocation_private(adress, nameRef, size, line);
			Marshal.FreeHGlobal(nameRef);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_RegisterAllocation_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_RegisterAllocation_private(uint adress, IntPtr name, uint size, uint line);

		/// <summary>
		/// Like the four-argument overload, plus an allocator number passed through unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void RegisterAllocation_private(uint adress, string name, uint size, uint line, uint allocator)
		{
			var nameRef = CreateString(name);
			Profiler_RegisterAllocation_private0(adress, nameRef, size, line, allocator);
			Marshal.FreeHGlobal(nameRef);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_RegisterAllocation_private0")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_RegisterAllocation_private0(uint adress, IntPtr name, uint size, uint line, uint allocator);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_RegisterAllocator_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint Profiler_RegisterAllocator_private(IntPtr name);

		/// <summary>
		/// Write-only here; each set goes straight to native code with no managed copy.
		/// </summary>
		public static bool EnableNetworkProfiling
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Profiler_SetEnableNetworkProfiling(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ResetBitsSent_private()
		{
			Profiler_ResetBitsSent_private();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_ResetBitsSent_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_ResetBitsSent_private();

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void AddBitsSent_private(uint byteSent)
		{
			Profiler_AddBitsSent_private(byteSent);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_AddBitsSent_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_AddBitsSent_private(uint byteSent);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_SetEnableNetworkProfiling")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_SetEnableNetworkProfiling([MarshalAs(UnmanagedType.U1)] bool enableNetworkProfiling);

		/// <summary>
		/// Read from native code on every access, so two reads can differ.
		/// </summary>
		public static int BitsSent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Profiler_GetBitsSent(); }
		}

		protected static bool EventTypeDefaultMode_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Profiler_GetEventTypeDefaultMode_private(); }
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_GetEnableNetworkProfiling")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Profiler_GetEnableNetworkProfiling();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_GetBitsSent")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int Profiler_GetBitsSent();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_GetEventTypeDefaultMode_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Profiler_GetEventTypeDefaultMode_private();

		/// <summary>
		/// Calls to this method and to AddBitsSent vanish from code compiled without
		/// ENABLE_PROFILER, so the native counter is then neither reset nor added to through them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void ResetBitsSent()
		{
			ResetBitsSent_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void AddBitsSent(uint bitsSent)
		{
			AddBitsSent_private(bitsSent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void RegisterAllocation(uint adress, string name, uint size, uint line)
		{
			RegisterAllocation_private(adress, name, size, line);
		}

		/// <summary>
		/// Without an argument, CallerMemberName supplies the calling member's name, and the string
		/// is copied to native memory for this call only.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void PushEvent([CallerMemberName] string eventName = null)
		{
			PushEvent_private(eventName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void PushEvent(string eventName, string description)
		{
			PushEvent_private(eventName, description);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_CreateEventType")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Profiler_CreateEventType(IntPtr context, [MarshalAs(UnmanagedType.U1)] bool enabled);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void PushEvent(IntPtr eventName)
		{
			PushEvent_private(eventName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void PushEvent(IntPtr eventName, IntPtr description)
		{
			PushEvent_private(eventName, description);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Profiler_SetEventTypesDelegate")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Profiler_SetEventTypesDelegate(EventTypesFunction eventTypesDelegate);

		/// <summary>
		/// Public, so a caller may install its own callback in place of EventTypesDelegate; Init
		/// installs EventTypesDelegate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetEventTypesDelegate(EventTypesFunction eventTypesDelegate)
		{
			// Kept in a static field, so that the delegate lives while native code holds it.
			OnEventTypesDelegate = eventTypesDelegate;
			Profiler_SetEventTypesDelegate(eventTypesDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void Init()
		{
			// Returns on every call after the first, so the callback is registered once; without
			// ENABLE_PROFILER, calls to Init are removed and EventType flags keep their
			// constructor values.
			if (initialized)
				return;
			initialized = true;
			// The method group converts to a new delegate, which is both stored and passed on.
			SetEventTypesDelegate(EventTypesDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void Start()
		{
			Start_private();
		}

		/// <summary>
		/// Asks native code each time; the getter keeps no managed cache.
		/// </summary>
		public static bool IsEnabled
		{
			get
			{
				return Profiler_IsEnabled_private();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void BeforeUpdateWorlds()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void PopEvent()
		{
			PopEvent_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_PROFILER")]
		public static void AddTimeEvent(string name)
		{
			AddTimeEvent_private(name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(EventTypesFunction))]
		private static void EventTypesDelegate(string context, [MarshalAs(UnmanagedType.U1)] bool enabled)
		{
			// The native profiler switches the event types of a context on or off.
			EventType eventType;
			// A null or unregistered context is ignored; for a context registered twice, only the
			// newest EventType is switched.
			if (context != null && allEventTypes.TryGetValue(context, out eventType))
				eventType.Enabled = enabled;
		}

		/// <summary>
		/// Forwarded to native code; there is no managed getter.
		/// </summary>
		public static bool EliminateRaster
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetEliminateRaster_private(value);
			}
		}

		public static bool EliminateDrawCalls
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetEliminateDrawCalls_private(value);
			}
		}

		public static bool EliminatePostProcesses
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Profiler()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Profiler()
		{
			allEventTypes = new ConcurrentDictionary<string, EventType>();
		}

		/// <summary>
		/// Holds the last id handed out; starts at 0.
		/// </summary>
		private static int eventIdCount;

		/// <summary>
		/// A fresh id for a group of events added later with AddEvent.
		/// </summary>
		public static int CreateEventId(string name)
		{
			// Interlocked.Increment keeps ids unique across threads: the first call returns 1, the
			// next 2, and so on.
			return System.Threading.Interlocked.Increment(ref eventIdCount);
		}

		/// <summary>
		/// An event type of the group eventId, timed on each of threadCount threads.
		/// </summary>
		public static EventType AddEvent(int eventId, string name, int threadCount)
		{
			// The name becomes the context, so the type is registered and can be switched by
			// EventTypesDelegate under that name.
			return new EventType(name, true);
		}

		/// <summary>
		/// A scope that times the event type until it is disposed.
		/// </summary>
		public static ScopedEvent GetScope(EventType eventType)
		{
			// Pushes the type's context as the name whether or not the type is enabled. An
			// explicit null argument stops CallerMemberName from filling in a name, so a null
			// eventType yields a null name, which CreateString turns into IntPtr.Zero.
			return new ScopedEvent(eventType?.Context);
		}
	}
}
