using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public interface INotificationSystem
	{
		IRegistrationValidator RegistrationValidator { get; set; }
		int BadgeNumber { get; set; }
		string SoundName { get; set; }
		string DeviceToken { get; }
		/// <summary>
		/// cancelPrevious defaults to true, so callers pass false to keep earlier scheduled
		/// notifications.
		/// </summary>
		void ScheduleLocalNotification(NotificationArgs ns, bool cancelPrevious = true);
		void CancelLocalNotification(string key);
		void CancelAllLocalNotifications();
		bool IsNotificationSettingsEnabled();
		/// <summary>
		/// Register and Unregister consult RegistrationValidator, per its contract, before acting
		/// on device tokens.
		/// </summary>
		void Register();
		Task RegisterAsync(CancellationToken ct);
		void Unregister();
		Task UnregisterAsync(CancellationToken ct);
		void Start();
		void Pause();
		bool IsPaused { get; }
		/// Gets a collection of notifications associated with the launch of the application. This can be used on mobile platforms to 
		/// act upon the user clicking on a notification to launch (or resume) the game.
		/// This property should be checked immediately after Start() is called.
		IEnumerable<Notifications.Notification> LaunchNotifications { get; }
		INotificationSystemContext Context { get; }

		event EventHandler<string> DeviceTokenReceived;
		event EventHandler<Notifications.Notification> NotificationReceived;
		event EventHandler<int> AlertWasDismissed;
	}
}
