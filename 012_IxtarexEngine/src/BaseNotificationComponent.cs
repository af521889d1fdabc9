using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.Debug;
using Ixtarex.Engine.Notifications;
using Ixtarex.Logs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public abstract class BaseNotificationComponent : Component, IFastAccess
	{
		public event EventHandler<string> Registered;

		public event EventHandler<string> Unregistered;

		public event EventHandler<string> DeviceTokenReceived;

		public event EventHandler<string> DeviceTokenRevoked;

		public event EventHandler<string> DeviceTokenChanged;

		public event EventHandler<Notification> NotificationReceived;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void NotifyNotificationReceived(Notification notification) { }

		public event EventHandler<int> AlertWasDismissed;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void NotifyAlertWasDismissed(int tag) { }

		private string _DeviceToken;

		/// <summary>
		/// Hidden only from property grids and designers. Code can still read it, and only
		/// subclasses can set it.
		/// </summary>
		[Browsable(false)]
		public string DeviceToken
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected set;
		}

		public BadgeManager Badges
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected set;
		}

		/// <summary>
		/// Abstract, so every subclass must supply it. Inside this class the name System refers to
		/// this property, so fully qualified framework names need the global:: prefix.
		/// </summary>
		public abstract INotificationSystem System
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		public virtual IScheduler Scheduler
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected set;
		}

		public virtual bool ReadyToSchedule
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected set;
		}

		/// <summary>
		/// Obsolete without the error flag, so callers still compile but get a warning.
		/// </summary>
		[Obsolete("Use LaunchNotifications instead.")]
		public IEnumerable<Notification> LaunchedNotifications
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		public virtual IEnumerable<Notification> LaunchNotifications
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		public virtual bool IsRegistered
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		public int BadgeCount
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		public string SoundName
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		protected MainThreadInvoker Invoker;

		private bool _Verbose
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		public virtual bool Verbose
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnStart() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnStop() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnUpdate() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceTokenReceived(object sender, string token) { }

		/// <summary>
		/// The first parameter is typed INotificationSystem, so this handler cannot bind to an
		/// EventHandler&lt;string&gt;, which passes an object sender. The same holds for the
		/// unregistered handler.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceRegistered(INotificationSystem system, string token) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceUnregistered(INotificationSystem system, string token) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemNotificationReceived(object sender, Notification notification) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemAlertWasDismissed(object sender, int tag) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceTokenRevoked(object sender, string token) { }

		/// <summary>
		/// Private and non-virtual, unlike the other system handlers, so subclasses cannot override
		/// how a token change is handled.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void OnSystemDeviceTokenChanged(object sender, string token) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void StartReceivingNotifications() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void PauseReceivingNotifications() { }

		/// <summary>
		/// cancelPrevious defaults to true. Optional defaults are compiled into each call site, so
		/// changing the default reaches callers only after they are rebuilt.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void ScheduleLocalNotification(NotificationArgs settings, bool cancelPrevious = true) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void CancelAllLocalNotifications() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void CancelLocalNotification(string key) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void InvokeActions() { }

		protected BaseNotificationComponent() { }

		/// <summary>
		/// Explicit interface implementation, so it is callable only through an IFastAccess
		/// reference.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnAlertWasDismissed(int tag) { }

		/// <summary>
		/// Static with no initializer, so there is one map for this class, null until assigned.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
