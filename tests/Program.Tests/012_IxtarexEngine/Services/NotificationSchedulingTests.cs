using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Engine;
using Ixtarex.Engine.Notifications;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Services
{
	/// <summary>
	/// A scheduler finds a notification's config by its key, else by the first config whose
	/// pattern the key matches; a key that neither names nor matches one finds none. A schedule
	/// table's rows are the configs of a rule set, and a notification component's requests wait
	/// until a notification starter starts.
	/// </summary>
	[Collection("Start")]
	public class NotificationSchedulingTests
	{
		[Fact]
		public void ConfigIsFoundByKeyThenByPatternAndUnknownKeysFindNone()
		{
			var rules = new RuleSet<ScheduleConfig>();
			var daily = new ScheduleConfig("DAILY_LOGIN");
			var events = new ScheduleConfig("EVENT", "^EVENT_[0-9]+$");
			rules.Add(events);
			rules.Add(daily);

			Assert.Same(daily, rules.Find("DAILY_LOGIN"));
			Assert.Same(events, rules.Find("EVENT_42"));
			Assert.Null(rules.Find("EVENT_X"));
			Assert.Null(rules.Find(null));
		}

		static Dictionary<string, NotificationArgs> Scheduled()
		{
			return (Dictionary<string, NotificationArgs>)typeof(NativeNotificationSystem).GetField("scheduled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NativeNotificationSystem.Instance);
		}

		/// <summary>
		/// A request made from a table's row waits, queued, until the notification starter starts,
		/// then reaches the device's notification system with the row's message.
		/// </summary>
		[Fact]
		public void ATableRowsNotificationWaitsUntilTheStarterStartsThenReachesTheSystem()
		{
			GameRun.InWorld(application =>
			{
				var table = new ScheduleDataTable();
				table.AddElement(new ScheduleDataTableItem { Key = "DAILY_LOGIN", Delay = 3600, LocalizedMessageId = "text_daily" });
				table.AddElement(new ScheduleDataTableItem { Key = "OFF", Enabled = false });
				var holder = new GameObject(application.World, "Notifications");
				var notifications = holder.AddComponent<NativeNotificationComponent>();
				application.World.Root.AddChild(holder);
				application.World.Update(0);
				NativeNotificationSystem.Instance.CancelAllLocalNotifications();
				((Scheduler<ScheduleConfig>)notifications.Scheduler).RuleSet = table.RuleSet;

				notifications.Scheduler.Schedule("DAILY_LOGIN");
				notifications.Scheduler.Schedule("OFF");
				Assert.Empty(Scheduled());

				var starter = new GameObject(application.World, "Starter");
				starter.AddComponent<NotificationStarterComponent>();
				application.World.Root.AddChild(starter);
				application.World.Update(0);

				Assert.True(notifications.ReadyToSchedule);
				Assert.Equal(new[] { "DAILY_LOGIN" }, Scheduled().Keys);
				Assert.Equal("text_daily", Scheduled()["DAILY_LOGIN"].Message);
				NativeNotificationSystem.Instance.CancelAllLocalNotifications();
			});
		}
	}
}
