using System;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Builds a local notification for the notification system: its key and message, its triggers
	/// (it falls due at the last one added; one that goes after the previous counts its time from
	/// the previous one's) and the payload handed back when the player opens it.
	/// </summary>
	public class LocalNotificationBuilder
	{
		readonly string key;
		readonly string message;
		DateTime? fireTime;
		string payload;

		public LocalNotificationBuilder(string key, string message)
		{
			this.key = key;
			this.message = message;
		}

		/// <summary>
		/// Falls due on the date at the time of day. The system keeps no repetition: a repeating
		/// notification is scheduled again by its owner.
		/// </summary>
		public LocalNotificationBuilder AddFirstTrigger(DateTime date, TimeSpan timeOfDay, bool repeating)
		{
			fireTime = date.Date + timeOfDay;
			return this;
		}

		public LocalNotificationBuilder AddSecondTrigger(DateTime date, TimeSpan timeOfDay, bool repeating, bool goAfterPrevious)
		{
			fireTime = goAfterPrevious && fireTime.HasValue ? fireTime.Value + timeOfDay : date.Date + timeOfDay;
			return this;
		}

		public LocalNotificationBuilder AddNotificationPayload(string payload)
		{
			this.payload = payload;
			return this;
		}

		/// <summary>
		/// The notification's arguments: a trigger already past, or none, falls due at once.
		/// </summary>
		public NotificationArgs Build()
		{
			TimeSpan offset = fireTime.HasValue ? fireTime.Value - DateTime.Now : TimeSpan.Zero;
			return new NotificationArgs
			{
				Key = key,
				Message = message,
				Offset = offset < TimeSpan.Zero ? TimeSpan.Zero : offset,
				Action = payload,
				Data = new JObject { [Notifications.Notification.ScheduleKeyField] = key },
			};
		}
	}
}
