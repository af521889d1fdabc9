/*
 * Exposes a notification system, which each subclass supplies through System, as an engine
 * component that forwards scheduling, cancelling and start/pause calls straight to that system.
 * OnStart creates the badge manager, creates a default scheduler unless one is already set, and
 * copies ReadyToSchedule to the scheduler. It then subscribes to the system's token, notification
 * and dismissal events and starts the system; OnStop pauses it and unsubscribes. Callbacks from
 * the system never raise the component's events directly: each handler posts an action to Invoker,
 * and those actions run when OnUpdate calls InvokeActions. The last received device token is kept,
 * so IsRegistered and token-change detection both depend on it.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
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
		protected void NotifyNotificationReceived(Notification notification) { NotificationReceived?.Invoke(this, notification); }

		public event EventHandler<int> AlertWasDismissed;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void NotifyAlertWasDismissed(int tag) { AlertWasDismissed?.Invoke(this, tag); }

		private string _DeviceToken;

		[Browsable(false)]
		public string DeviceToken
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected set;
		}

		/// <summary>
		/// Null until OnStart runs, which is why BadgeCount reports 0 before the component starts.
		/// </summary>
		public BadgeManager Badges
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected set;
		}

		public abstract INotificationSystem System
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// A subclass may assign a scheduler before OnStart; OnStart creates the default
		/// Scheduler&lt;ScheduleConfig&gt; only when this is still null.
		/// </summary>
		public virtual IScheduler Scheduler
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected set;
		}

		private bool readyToSchedule;

		/// <summary>
		/// Whether the scheduler hands its requests on to the system; until then they wait, queued.
		/// A notification starter sets it.
		/// </summary>
		public virtual bool ReadyToSchedule
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return readyToSchedule; }
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			protected internal set
			{
				// The flag is stored even when no scheduler exists yet, and OnStart copies it
				// across, so a value set before start is not lost.
				readyToSchedule = value;
				if (Scheduler != null)
					Scheduler.ReadyToSchedule = value;
			}
		}

		[Obsolete("Use LaunchNotifications instead.")]
		public IEnumerable<Notification> LaunchedNotifications
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return LaunchNotifications; }
		}

		public virtual IEnumerable<Notification> LaunchNotifications
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return System.LaunchNotifications; }
		}

		/// <summary>
		/// True once any non-null token has been stored in DeviceToken.
		/// </summary>
		public virtual bool IsRegistered
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return DeviceToken != null; }
		}

		public int BadgeCount
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return Badges == null ? 0 : Badges.Count; }
		}

		public string SoundName
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { System.SoundName = value; }
		}

		/// <summary>
		/// Created in the constructor, so it already exists when OnStart subscribes the handlers
		/// that post to it.
		/// </summary>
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
		public override void OnStart()
		{
			base.OnStart();
			// A new manager is built on every start, so badge state held by the previous manager
			// is not carried over.
			Badges = new BadgeManager(System);
			if (Scheduler == null)
				Scheduler = new Scheduler<ScheduleConfig>(System);
			Scheduler.ReadyToSchedule = ReadyToSchedule;
			System.DeviceTokenReceived += OnSystemDeviceTokenReceived;
			System.NotificationReceived += OnSystemNotificationReceived;
			System.AlertWasDismissed += OnSystemAlertWasDismissed;
			// Started only after the handlers are attached, so events the system raises as soon as
			// it starts reach this component.
			StartReceivingNotifications();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			// Paused before unsubscribing. Actions already posted to Invoker remain queued and run
			// on a later update.
			PauseReceivingNotifications();
			System.DeviceTokenReceived -= OnSystemDeviceTokenReceived;
			System.NotificationReceived -= OnSystemNotificationReceived;
			System.AlertWasDismissed -= OnSystemAlertWasDismissed;
			base.OnStop();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			base.OnUpdate();
			// Runs the actions the system handlers have queued, so every component event fires
			// from here.
			InvokeActions();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceTokenReceived(object sender, string token)
		{
			// The system may report from any thread; the component tells its handlers from the update.
			Invoker.Post(() =>
			{
				// The previous token is read when the posted action runs, not when the system
				// reports it. For example, a first token A raises only DeviceTokenReceived. A
				// later B raises Received and then Changed, while A repeated raises Received
				// alone.
				string previous = DeviceToken;
				DeviceToken = token;
				DeviceTokenReceived?.Invoke(this, token);
				if (previous != null && previous != token)
					OnSystemDeviceTokenChanged(sender, token);
			});
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceRegistered(INotificationSystem system, string token)
		{
			Invoker.Post(() => Registered?.Invoke(this, token));
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceUnregistered(INotificationSystem system, string token)
		{
			Invoker.Post(() => Unregistered?.Invoke(this, token));
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemNotificationReceived(object sender, Notification notification)
		{
			Invoker.Post(() => NotifyNotificationReceived(notification));
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemAlertWasDismissed(object sender, int tag)
		{
			// Goes through the virtual OnAlertWasDismissed, so a subclass can intercept the tag
			// before AlertWasDismissed is raised.
			Invoker.Post(() => OnAlertWasDismissed(tag));
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnSystemDeviceTokenRevoked(object sender, string token)
		{
			Invoker.Post(() => DeviceTokenRevoked?.Invoke(this, token));
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void OnSystemDeviceTokenChanged(object sender, string token)
		{
			DeviceTokenChanged?.Invoke(this, token);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void StartReceivingNotifications()
		{
			System.Start();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void PauseReceivingNotifications()
		{
			System.Pause();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void ScheduleLocalNotification(NotificationArgs settings, bool cancelPrevious = true)
		{
			// Only a null sound falls back to the system's default; an empty name is passed
			// through unchanged.
			if (settings.SoundName == null)
				settings.SoundName = System.SoundName;
			System.ScheduleLocalNotification(settings, cancelPrevious);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void CancelAllLocalNotifications()
		{
			System.CancelAllLocalNotifications();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void CancelLocalNotification(string key)
		{
			System.CancelLocalNotification(key);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void InvokeActions()
		{
			Invoker.InvokeActions();
		}

		protected BaseNotificationComponent()
		{
			Invoker = new MainThreadInvoker();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void OnAlertWasDismissed(int tag)
		{
			NotifyAlertWasDismissed(tag);
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
