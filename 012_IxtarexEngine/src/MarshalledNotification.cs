/*
 * Wraps a native notification object behind a managed handle, and each property reads or writes
 * one field through a P/Invoke entry point using the stored pointer. An instance can wrap a
 * pointer it is given, own a native object that ConstructNative allocates, or start empty from the
 * parameterless constructor. Disposal runs once. Dispose sets a flag and calls Dispose2, which
 * frees an owned native object. CloseHandle then clears the pointer, raises Disposing and, if
 * autoDestroy is set, calls the native destructor. After disposal the stored pointer is zero, and
 * every accessor passes zero to native code.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
	public class MarshalledNotification : IDisposable, INativeReference
	{
		/// <summary>
		/// These native entry points are resolved from the process itself ("__Internal") and all
		/// use cdecl; bool returns and arguments marshal as one byte (U1).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_Destruct", CallingConvention=CallingConvention.Cdecl)] private static extern void MarshalledNotification_Destruct(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_Construct", CallingConvention=CallingConvention.Cdecl)] private static extern IntPtr MarshalledNotification_Construct();
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetNativePtr", CallingConvention=CallingConvention.Cdecl)] private static extern IntPtr MarshalledNotification_GetNativePtr(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetType", CallingConvention=CallingConvention.Cdecl)] private static extern global::Ixtarex.Engine.NotificationType MarshalledNotification_GetType(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_SetType", CallingConvention=CallingConvention.Cdecl)] private static extern void MarshalledNotification_SetType(IntPtr self, global::Ixtarex.Engine.NotificationType value);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetText", CallingConvention=CallingConvention.Cdecl)] private static extern IntPtr MarshalledNotification_GetText(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_SetText", CallingConvention=CallingConvention.Cdecl)] private static extern void MarshalledNotification_SetText(IntPtr self, IntPtr value);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetHasText", CallingConvention=CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private static extern bool MarshalledNotification_GetHasText(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetWasAppLaunchedFromNotification", CallingConvention=CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private static extern bool MarshalledNotification_GetWasAppLaunchedFromNotification(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_SetWasAppLaunchedFromNotification", CallingConvention=CallingConvention.Cdecl)] private static extern void MarshalledNotification_SetWasAppLaunchedFromNotification(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetWasInBackground", CallingConvention=CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private static extern bool MarshalledNotification_GetWasInBackground(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_SetWasInBackground", CallingConvention=CallingConvention.Cdecl)] private static extern void MarshalledNotification_SetWasInBackground(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetUserData", CallingConvention=CallingConvention.Cdecl)] private static extern IntPtr MarshalledNotification_GetUserData(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_SetUserData", CallingConvention=CallingConvention.Cdecl)] private static extern void MarshalledNotification_SetUserData(IntPtr self, IntPtr value);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_GetHasUserData", CallingConvention=CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private static extern bool MarshalledNotification_GetHasUserData(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_NewNative", CallingConvention=CallingConvention.Cdecl)] private static extern IntPtr MarshalledNotification_NewNative();
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="MarshalledNotification_DestroyNative", CallingConvention=CallingConvention.Cdecl)] private static extern void MarshalledNotification_DestroyNative(IntPtr mn);

		/// <summary>
		/// Leaves the pointer zero and IsNativeProxy false, so IsManaged is true; the static
		/// DestroyNative builds its instance this way.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MarshalledNotification() {}

		/// <summary>
		/// Wraps an existing native pointer. autoDestroy defaults to false here, so disposing the
		/// wrapper does not call the native destructor unless the caller passes true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MarshalledNotification(IntPtr nativePtr, bool autoDestroy = false) { Init(nativePtr, autoDestroy); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Init(IntPtr nativePtr, bool autoDestroy)
		{
			// Only this path sets IsNativeProxy, which separates pointer-wrapping instances from
			// the others; ConstructNative does not set it.
			InitSelf(nativePtr, autoDestroy);
			this.IsNativeProxy = true;
		}

		public bool IsNativeProxy { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool IsManaged { [MethodImpl(MethodImplOptions.NoInlining)] get { return false == this.IsNativeProxy; } }

		/// <summary>
		/// The explicit implementation exposes the raw pointer only to INativeReference users; it
		/// reads zero once the handle is closed.
		/// </summary>
		[TemplateIgnoreAttribute(true)] IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }

		/// <summary>
		/// Raised from CloseHandle after the pointer field is cleared but before any native
		/// destructor runs; add and remove lock on the instance.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {lock (this) onDisposing += value;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {lock (this) onDisposing -= value;}
		}

		/// <summary>
		/// Overwrites any earlier pointer without closing it, and autoDestroy defaults to true
		/// here, unlike in the public constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseHandle()
		{
			// Copying to a local lets the field be zeroed before handlers and the destructor run,
			// so a repeat call stops at the check below.
			var self = this.self;
			if (IntPtr.Zero == self)
				return;

			this.self = IntPtr.Zero;
			// Reading the delegate into a local before the null check keeps a concurrent remove
			// from nulling it between the check and the call.
			var disposing = this.onDisposing;
			if (null != disposing)
				disposing();

			// Uses the saved local, since the field is already zero.
			if (this.autoDestroy)
				MarshalledNotification_Destruct(self);
		}

		/// <summary>
		/// When disposed through the interface, the object also calls GC.SuppressFinalize, which
		/// the public Dispose does not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// The flag is set before Dispose2 runs, so later calls do nothing, even if the first
			// call threw.
			if (!this.disposed)
			{
				this.disposed = true;
				Dispose2(true);
			}
		}

		/// <summary>
		/// True only after ConstructNative allocated the native object, which Dispose2 then frees
		/// with DestroyNative.
		/// </summary>
		bool ownsNative;

		[TemplateIgnoreAttribute(true)] private IntPtr self;
		private Action onDisposing;
		private bool autoDestroy;
		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (disposing)
			{
				// Clearing autoDestroy after DestroyNative keeps CloseHandle from also calling the
				// destructor on the same pointer.
				if (this.ownsNative)
				{
					MarshalledNotification_DestroyNative(self);
					this.autoDestroy = false;
				}
				this.CloseHandle();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// The new object is stored with autoDestroy true, but setting ownsNative routes its
			// release through DestroyNative in Dispose2.
			var self = MarshalledNotification_NewNative();
			InitSelf(self);
			this.ownsNative = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DestroyNative(IntPtr mn)
		{
			var @this = new MarshalledNotification();
			@this.InitSelf(mn);
			MarshalledNotification_DestroyNative(mn);
		}

		/// <summary>
		/// This value comes from a native call on the stored handle, not from the field itself.
		/// </summary>
		public IntPtr NativePtr { [MethodImpl(MethodImplOptions.NoInlining)] get { return MarshalledNotification_GetNativePtr(self); } }
		/// <summary>
		/// Reads and writes go straight to native code on each access, and nothing is cached on the
		/// managed side.
		/// </summary>
		public global::Ixtarex.Engine.NotificationType Type { [MethodImpl(MethodImplOptions.NoInlining)] get { return MarshalledNotification_GetType(self); } [MethodImpl(MethodImplOptions.NoInlining)] set { MarshalledNotification_SetType(self, value); } }
		/// <summary>
		/// The setter marshals value into a native copy that is disposed as soon as the native
		/// call returns, so native code has to copy the text to keep it. The getter returns null
		/// for a null native pointer.
		/// </summary>
		public string Text { [MethodImpl(MethodImplOptions.NoInlining)] get { return global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(MarshalledNotification_GetText(self)); } [MethodImpl(MethodImplOptions.NoInlining)] set { using (var marshaled = (TalrolinString)value) MarshalledNotification_SetText(self, marshaled); } }
		/// <summary>
		/// HasText and HasUserData are answered by native code, not by testing the string
		/// properties for null.
		/// </summary>
		public bool HasText { [MethodImpl(MethodImplOptions.NoInlining)] get { return MarshalledNotification_GetHasText(self); } }
		public bool WasAppLaunchedFromNotification { [MethodImpl(MethodImplOptions.NoInlining)] get { return MarshalledNotification_GetWasAppLaunchedFromNotification(self); } [MethodImpl(MethodImplOptions.NoInlining)] set { MarshalledNotification_SetWasAppLaunchedFromNotification(self, value); } }
		public bool WasInBackground { [MethodImpl(MethodImplOptions.NoInlining)] get { return MarshalledNotification_GetWasInBackground(self); } [MethodImpl(MethodImplOptions.NoInlining)] set { MarshalledNotification_SetWasInBackground(self, value); } }
		/// <summary>
		/// Marshalled the same way as Text: a temporary native copy on set, and null on get when
		/// native code returns a null pointer.
		/// </summary>
		public string UserData { [MethodImpl(MethodImplOptions.NoInlining)] get { return global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(MarshalledNotification_GetUserData(self)); } [MethodImpl(MethodImplOptions.NoInlining)] set { using (var marshaled = (TalrolinString)value) MarshalledNotification_SetUserData(self, marshaled); } }
		public bool HasUserData { [MethodImpl(MethodImplOptions.NoInlining)] get { return MarshalledNotification_GetHasUserData(self); } }
	}
}
