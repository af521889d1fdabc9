/*
 * Wraps a native recording component behind a handle, with static methods that start recording,
 * with or without the microphone, and stop it without needing an instance. An instance gets its
 * native object from ConstructNative, which hands the handle from RecordingComponent_Construct to
 * InitSelf. Dispose goes through the virtual Dispose2 to CloseHandle, which runs the Disposing
 * handlers and destroys the native object only when the instance owns it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class RecordingComponent : IDisposable, INativeReference
	{
		[TemplateIgnore(true)]
		private IntPtr self;

		private Action onDisposing;

		private bool autoDestroy;

		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingComponent_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void RecordingComponent_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingComponent_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr RecordingComponent_Construct(int instanceId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingComponent_IsRecordingSupported")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool RecordingComponent_IsRecordingSupported();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingComponent_StartRecording")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void RecordingComponent_StartRecording();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingComponent_StartRecordingWithMicrophone")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void RecordingComponent_StartRecordingWithMicrophone();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RecordingComponent_StopRecording")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void RecordingComponent_StopRecording();

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ onDisposing += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ onDisposing -= value; }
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
			// Guarded by disposed rather than by the handle, so a second Dispose does nothing even
			// after the handle was zeroed.
			if (disposed)
				return;
			// Handlers run before disposed is set and before the native object is destroyed, so
			// they can still use the handle.
			onDisposing?.Invoke();
			disposed = true;
			// With autoDestroy false, the native object is left in place, yet the handle is still
			// zeroed below.
			if (autoDestroy && self != IntPtr.Zero)
				RecordingComponent_Destruct(self);
			self = IntPtr.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Runs on every call; repeated calls are stopped inside CloseHandle.
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(int instanceId)
		{
			// The default autoDestroy of true makes this instance own the native object.
			InitSelf(RecordingComponent_Construct(instanceId));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartRecording()
		{
			RecordingComponent_StartRecording();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartRecordingWithMicrophone()
		{
			RecordingComponent_StartRecordingWithMicrophone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopRecording()
		{
			RecordingComponent_StopRecording();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RecordingComponent()
		{
		}
	}
}
