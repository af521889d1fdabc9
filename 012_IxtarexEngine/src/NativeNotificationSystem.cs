using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The device's notification system, one for the application: it keeps the local
	/// notifications scheduled by key (the device shows them when they fall due), the badge and
	/// sound, and raises what the native notification component reports (device token, received
	/// notification, dismissed alert).
	/// </summary>
	public class NativeNotificationSystem : INotificationSystem
	{
		static NativeNotificationSystem instance;

		public static NativeNotificationSystem Instance
		{
			get { return instance ?? (instance = new NativeNotificationSystem()); }
		}

		/// <summary>
		/// The native object of the notification component that serves the system.
		/// </summary>
		public static IntPtr InstancePtr { get; internal set; }

		readonly Dictionary<string, NotificationArgs> scheduled = new Dictionary<string, NotificationArgs>();
		readonly List<Notifications.Notification> launchNotifications = new List<Notifications.Notification>();
		readonly NativeNotificationSystemContext context;

		NativeNotificationSystem()
		{
			context = new NativeNotificationSystemContext(this);
			RegistrationValidator = DefaultRegistrationValidator.Default;
			IsPaused = true;
		}

		public IRegistrationValidator RegistrationValidator { get; set; }

		public int BadgeNumber { get; set; }

		public string SoundName { get; set; }

		public string DeviceToken { get; private set; }

		public bool IsPaused { get; private set; }

		public IEnumerable<Notifications.Notification> LaunchNotifications
		{
			get { return launchNotifications; }
		}

		public INotificationSystemContext Context
		{
			get { return context; }
		}

		public event EventHandler<string> DeviceTokenReceived;

		public event EventHandler<Notifications.Notification> NotificationReceived;

		public event EventHandler<int> AlertWasDismissed;

		/// <summary>
		/// A notification replaces the one scheduled under its key; one with no key is kept apart
		/// from every other. With cancelPrevious, every earlier notification of its key goes.
		/// </summary>
		public void ScheduleLocalNotification(NotificationArgs ns, bool cancelPrevious = true)
		{
			lock (scheduled)
			{
				string key = ns.Key ?? Guid.NewGuid().ToString();
				if (cancelPrevious || !scheduled.ContainsKey(key))
					scheduled[key] = ns;
			}
		}

		public void CancelLocalNotification(string key)
		{
			lock (scheduled)
			{
				if (key != null)
					scheduled.Remove(key);
			}
		}

		public void CancelAllLocalNotifications()
		{
			lock (scheduled)
				scheduled.Clear();
		}

		/// <summary>
		/// The user's consent is the device's to give; without a device nothing is shown, and
		/// nothing is refused.
		/// </summary>
		public bool IsNotificationSettingsEnabled()
		{
			return true;
		}

		public void Register()
		{
			// The device hands its token through the native component; registering announces
			// the one it gave.
			if (DeviceToken != null && (RegistrationValidator == null || RegistrationValidator.ShouldRegister(this)))
				DeviceTokenReceived?.Invoke(this, DeviceToken);
		}

		public Task RegisterAsync(CancellationToken ct)
		{
			Register();
			return Task.CompletedTask;
		}

		public void Unregister()
		{
			if (RegistrationValidator == null || RegistrationValidator.ShouldUnregister(this))
				DeviceToken = null;
		}

		public Task UnregisterAsync(CancellationToken ct)
		{
			Unregister();
			return Task.CompletedTask;
		}

		public void Start()
		{
			IsPaused = false;
		}

		public void Pause()
		{
			IsPaused = true;
		}

		internal void OnDeviceTokenReceived(string deviceToken)
		{
			DeviceToken = deviceToken;
			DeviceTokenReceived?.Invoke(this, deviceToken);
			OnPushTokenRegistered?.Invoke(this, deviceToken);
		}

		/// <summary>
		/// A notification that launched the application is kept for LaunchNotifications; every
		/// one is handed on unless the system is paused.
		/// </summary>
		internal void OnNotificationReceived(Notifications.Notification notification)
		{
			if (notification.WasAppLaunchedFromNotification)
				launchNotifications.Add(notification);
			if (!IsPaused)
				NotificationReceived?.Invoke(this, notification);
		}

		internal void OnAlertWasDismissed(int tag)
		{
			AlertWasDismissed?.Invoke(this, tag);
		}

		/// <summary>
		/// Raised with the push token when the device hands it, in the form the game listens with.
		/// </summary>
		public event Action<object, string> OnPushTokenRegistered;

		/// <summary>
		/// Asks for the device's push token: one the device already gave is raised at once; else it
		/// comes when the native component reports it.
		/// </summary>
		public void GetDeviceToken()
		{
			if (DeviceToken != null)
				OnPushTokenRegistered?.Invoke(this, DeviceToken);
		}

		/// <summary>
		/// Local notifications are kept by the system itself, so they are always supported.
		/// </summary>
		public bool CheckSupportNotification()
		{
			return true;
		}

		/// <summary>
		/// The user's consent is the device's to give (see IsNotificationSettingsEnabled): there is
		/// nothing to ask for here.
		/// </summary>
		public void RequestNotificationPermissions()
		{
		}

		public LocalNotificationBuilder CreateNotificationBuilder(string key, string message)
		{
			return new LocalNotificationBuilder(key, message);
		}

		/// <summary>
		/// Schedules a built notification, replacing the one of its key.
		/// </summary>
		public void Schedule(NotificationArgs args)
		{
			ScheduleLocalNotification(args);
		}
	}
}
