/*
 * Bridges a native notification plugin to the managed notification system. Each component takes a
 * free integer id, registers itself in a static map under it, and creates its native counterpart
 * with that id and three static callback delegates. Native code calls back with the id. The static
 * dispatchers look the component up and forward the data to NativeNotificationSystem.Instance,
 * dropping calls for unknown ids and swallowing exceptions. On destroy the id is removed first,
 * and then the handle is disposed, which calls the native destructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[Component("Notification", false)]
	public class NativeNotificationComponent : BaseNotificationComponent, IDisposable, INativeReference, IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="NativeNotificationComponent_Destruct", CallingConvention=CallingConvention.Cdecl)] private static extern void NativeNotificationComponent_Destruct(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] [DllImport("__Internal", EntryPoint="NativeNotificationComponent_Construct", CallingConvention=CallingConvention.Cdecl)] private static extern IntPtr NativeNotificationComponent_Construct(int instance_ID, DeviceTokenReceivedFunc deviceTokenReceived, NotificationReceivedFunc notificationReceived, AlertWasDismissedFunc alertWasDismissedFunc);

		/// <summary>
		/// Maps the id given to native code back to its component; OnDestroy removes the entry, so
		/// later callbacks for that id are dropped.
		/// </summary>
		private static Dictionary<int, NativeNotificationComponent> instances = new Dictionary<int, NativeNotificationComponent>();
		/// <summary>
		/// Start of the search for a free id; it is not advanced after an id is taken, so the next
		/// search begins at the last id handed out.
		/// </summary>
		private static int currentId = 0;
		private int selfId;

		/// <summary>
		/// Removing the id before Dispose means a callback that arrives during teardown finds no
		/// component and returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] protected override void OnDestroy() { UnassignId(); Dispose(); base.OnDestroy(); }

		/// <summary>
		/// Scans up from currentId to the first unused key. For example, with currentId 0 and ids 0
		/// and 1 in use, the loop ends with selfId and currentId both 2; ids freed below currentId
		/// are not reused.
		/// </summary>
		private void AssignId()
		{
			this.selfId = NativeNotificationComponent.currentId;
			while (NativeNotificationComponent.instances.ContainsKey(NativeNotificationComponent.currentId))
			{
				++NativeNotificationComponent.currentId;
				this.selfId = NativeNotificationComponent.currentId;
			}
			NativeNotificationComponent.instances[this.selfId] = this;
		}

		private void UnassignId()
		{
			// Any exception from the removal is swallowed, so OnDestroy still goes on to Dispose.
			try
			{
				NativeNotificationComponent.instances.Remove(this.selfId);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The native object is made with this instance's id, so the native callbacks find it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NativeNotificationComponent()
		{
			// The id is registered before the native object exists, so a callback made during
			// native construction can already find this component.
			AssignId();
			ConstructNative(selfId, DeviceTokenReceivedDelegate, NotificationReceivedDelegate, AlertWasDismissedDelegate);
			// Each new component overwrites this pointer, so it refers to the most recently
			// constructed native object.
			NativeNotificationSystem.InstancePtr = self;
		}

		public override INotificationSystem System { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeNotificationSystem.Instance; } }

		public delegate void DeviceTokenReceivedFunc(int instance_ID, string deviceToken);
		public delegate void NotificationReceivedFunc(int instance_ID, IntPtr notification);
		public delegate void AlertWasDismissedFunc(int instance_ID, int tag);

		/// <summary>
		/// Set by ConstructNative through InitSelf, whose default autoDestroy of true makes
		/// CloseHandle call the native destructor.
		/// </summary>
		[TemplateIgnoreAttribute(true)] private IntPtr self;
		private Action onDisposing;
		private bool autoDestroy;
		private bool disposed;
		public bool Disposed { [MethodImpl(MethodImplOptions.NoInlining)] get { return disposed; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(DeviceTokenReceivedFunc))]
		static void DispatchDeviceTokenReceived(int id, string deviceToken)
		{
			// Exceptions are swallowed so that none is thrown back into the native caller; an
			// unknown id or a null entry ends the call silently.
			try
			{
				NativeNotificationComponent x;
				if (!NativeNotificationComponent.instances.TryGetValue(id, out x) || null == x)
					return;
				x.OnDeviceTokenReceived(deviceToken);
			}
			catch {}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(NotificationReceivedFunc))]
		static void DispatchNotificationReceived(int id, IntPtr notif)
		{
			try
			{
				NativeNotificationComponent x;
				if (!NativeNotificationComponent.instances.TryGetValue(id, out x) || null == x)
					return;
				// The raw pointer is wrapped with autoDestroy false, so disposing the wrapper does
				// not destruct the native notification.
				x.OnNotificationReceived(new Notifications.Notification(new MarshalledNotification(notif), x.System.Context));
			}
			catch {}
		}

		/// <summary>Static method called when an alert was dismissed and is invoked from the native plugin.</summary>
		/// <param name="id">ID for instance for which alert was dismissed.</param>
		/// <param name="tag">Tag of the alert that was dismissed.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(AlertWasDismissedFunc))]
		static void DispatchAlertWasDismissed(int id, int tag)
		{
			try
			{
				NativeNotificationComponent x;
				// The lookup only checks that the id is live; the tag goes to the system
				// singleton, not to the component found.
				if (!NativeNotificationComponent.instances.TryGetValue(id, out x) || null == x)
					return;
				NativeNotificationSystem.Instance.OnAlertWasDismissed(tag);
			}
			catch {}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnDeviceTokenReceived(string deviceToken)
		{
			try
			{
				// The system tells its listeners, this component among them.
				NativeNotificationSystem.Instance.OnDeviceTokenReceived(deviceToken);
			}
			catch {}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnNotificationReceived(Notifications.Notification notification)
		{
			try
			{
				// Same route as the device token: the notification is handed to the system
				// singleton.
				NativeNotificationSystem.Instance.OnNotificationReceived(notification);
			}
			catch {}
		}

		[TemplateIgnoreAttribute(true)] IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }

		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {lock (this) onDisposing += value;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {lock (this) onDisposing -= value;}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseHandle()
		{
			var self = this.self;
			if (IntPtr.Zero == self)
				return;

			// The pointer is zeroed before the Disposing handlers and the destructor run, so a
			// second close stops at the check above.
			this.self = IntPtr.Zero;
			var disposing = this.onDisposing;
			if (null != disposing)
				disposing();

			if (this.autoDestroy)
				NativeNotificationComponent_Destruct(self);
		}

		/// <summary>
		/// Static fields keep the callback delegates reachable for the GC while native code holds
		/// their function pointers. The static constructor fills them before any instance
		/// constructor passes them on.
		/// </summary>
		private static DeviceTokenReceivedFunc DeviceTokenReceivedDelegate;
		private static NotificationReceivedFunc NotificationReceivedDelegate;
		private static AlertWasDismissedFunc AlertWasDismissedDelegate;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (!this.disposed)
			{
				this.disposed = true;
				Dispose2(true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (disposing)
			{
				this.CloseHandle();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(int instance_ID, DeviceTokenReceivedFunc deviceTokenReceived, NotificationReceivedFunc notificationReceived, AlertWasDismissedFunc alertWasDismissedFunc)
		{
			var _self = NativeNotificationComponent_Construct(instance_ID, deviceTokenReceived, notificationReceived, alertWasDismissedFunc);
			InitSelf(_self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static NativeNotificationComponent()
		{
			NativeNotificationComponent.DeviceTokenReceivedDelegate   = NativeNotificationComponent.DispatchDeviceTokenReceived;
			NativeNotificationComponent.NotificationReceivedDelegate  = NativeNotificationComponent.DispatchNotificationReceived;
			NativeNotificationComponent.AlertWasDismissedDelegate     = NativeNotificationComponent.DispatchAlertWasDismissed;
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
