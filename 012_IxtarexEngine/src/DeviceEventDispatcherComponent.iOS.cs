/*
 * Bridges a native iOS object to managed code through one static callback. OnCreate records the
 * component as the current instance and constructs the native object, passing it OnShowEmailAlert;
 * when native code calls back with text, the pending TaskCompletionSource of the current instance
 * is completed and cleared. OnDestroy releases the native object once through Dispose and clears
 * the instance only if it is still this component.
 */
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(false)]
	public class DeviceEventDispatcherComponent : Component, IDisposable, INativeReference, Aspects.IFastAccess {

		/// <summary>
		/// Only one dispatcher receives native callbacks. A newly created component replaces the
		/// previous one, and destroying the current component clears it.
		/// </summary>
		private static DeviceEventDispatcherComponent instance = null;
		/// <summary>
		/// Pending result for the alert; while it is null no request is waiting and callbacks are
		/// dropped.
		/// </summary>
		private TaskCompletionSource<string> showEmailAlertSource = null;

		/// <summary>
		/// The callback is static and finds its target through instance, since the native side
		/// receives only a function pointer.
		/// </summary>
		[Manhattan.MonoPInvokeCallback(typeof(ShowTextAlertCallback))]
		internal static void OnShowEmailAlert(string text) {
			// dispatch.  
			if (instance != null && instance.showEmailAlertSource != null) {
				// The source is cleared after completion, so a second callback cannot complete an
				// already finished task; continuations may run inline inside SetResult, before the
				// field is cleared.
				instance.showEmailAlertSource.SetResult(text);
				instance.showEmailAlertSource = null;
			}
		}
		public delegate void ShowTextAlertCallback(string text);
		/// <summary>
		/// Holding the delegate in a static field keeps it reachable for the garbage collector
		/// while native code keeps the function pointer.
		/// </summary>
		static ShowTextAlertCallback OnShowEmailAlertDelegate = OnShowEmailAlert;

		public DeviceEventDispatcherComponent() {

		}

		protected override void OnCreate() {

			instance = this;
			InitSelf(DeviceEventDispatcherComponent_Construct(OnShowEmailAlertDelegate));
		}

		protected override void OnDestroy() {
			CloseHandle();
			// The identity check keeps an older, replaced component from clearing the newer
			// instance.
			if (instance == this)
				instance = null;
		}

		//--------------------------------------------
		#region DeviceEventDispatcherComponent.ios

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void DeviceEventDispatcherComponent_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr DeviceEventDispatcherComponent_Construct( ShowTextAlertCallback showTextAlertCallback );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void DeviceEventDispatcherComponent_ShowEmailAlert_private( IntPtr self );

		#endregion
		//--------------------------------------------
		#region INativeObject
		[Ixtarex.Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

		[Ixtarex.Templates.TemplateIgnore(true)]
		private IntPtr self;
		protected event Action Disposing;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			Dispose();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose();

		}

		private bool autoDestroy = false;
		private bool disposed = false;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// The disposed flag makes later calls do nothing; Dispose2 raises Disposing first,
			// destructs the native object only when autoDestroy is set and the handle is non-zero,
			// then zeroes the handle.
			if (!disposed)
				Dispose2(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (!disposed)
			{
				if (Disposing != null)
					Disposing();
				if (autoDestroy && self != IntPtr.Zero)
					DeviceEventDispatcherComponent_Destruct( self );

				self = IntPtr.Zero;
				disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(ShowTextAlertCallback showTextAlertCallback)
		{
			InitSelf(DeviceEventDispatcherComponent_Construct(showTextAlertCallback));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowEmailAlert_private( )
		{
			// Passes the current handle, which is IntPtr.Zero once the component has been
			// disposed.
			DeviceEventDispatcherComponent_ShowEmailAlert_private( self );
		}

		#endregion
		//--------------------------------------------
		#region Setters
		#endregion
		//--------------------------------------------
		#region FastAccess
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
		}
		#endregion
		//--------------------------------------------

	}
}
