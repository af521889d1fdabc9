using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.Components;
using Game.Components.Notifications;
using Game.DataTables;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G44: the notification controller on the player's object schedules, from the notification
	/// table, the daily-login row, the gift reminder "1" for tomorrow at that row's time, and the
	/// other rows whose group the player has on; turning every group off cancels the others.
	/// </summary>
	[Collection("Start")]
	public class NotificationControllerTests
	{
		const string Rows = @"[
			{ ""Id"": ""daily"", ""LocID"": ""ComeBack"", ""Setting"": ""DAILY_LOGIN"", ""NotificationGroup"": 0,
			  ""Fire"": { ""Date"": ""2000-01-01T00:00:00"", ""TimeOfDay"": ""20:00:00"" } },
			{ ""Id"": ""tle"", ""LocID"": ""EventEnds"", ""NotificationGroup"": 1,
			  ""Fire"": { ""Date"": ""2100-01-01T00:00:00"", ""TimeOfDay"": ""10:00:00"" },
			  ""Time"": { ""TimeOfDay"": ""02:00:00"", ""GoAfterPrevious"": true } }
		]";

		/// <summary>
		/// What the device keeps scheduled, by key.
		/// </summary>
		static Dictionary<string, NotificationArgs> Scheduled()
		{
			return (Dictionary<string, NotificationArgs>)typeof(NativeNotificationSystem)
				.GetField("scheduled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NativeNotificationSystem.Instance);
		}

		static NotificationController AddController(GameApplication application)
		{
			NativeNotificationSystem.Instance.CancelAllLocalNotifications();
			var player = RewardFacadeTests.AddPlayer(application);
			DataTableTests.AddTable<NotificationDataTable>(application, Rows);
			player.AddComponent<UserDataProviderController>();
			return player.AddComponent<NotificationController>();
		}

		[Fact]
		public void TheStartSchedulesTheDailyLoginTomorrowsGiftAndTheEnabledGroups()
		{
			GameRun.InWorld(application =>
			{
				DateTime now = DateTime.Now;
				AddController(application);

				var scheduled = Scheduled();
				Assert.Equal(new[] { "1", "daily", "tle" }, scheduled.Keys.OrderBy(key => key));
				Assert.Equal("GiftAvailable", scheduled["1"].Message);
				Assert.Equal("DAILY_LOGIN", scheduled["1"].Action);
				Assert.InRange(now + scheduled["1"].Offset - DateTime.Today.AddDays(1).AddHours(20), TimeSpan.FromMinutes(-1), TimeSpan.Zero);
				Assert.InRange(now + scheduled["tle"].Offset - new DateTime(2100, 1, 1, 12, 0, 0), TimeSpan.FromMinutes(-1), TimeSpan.Zero);
			});
		}

		[Fact]
		public void TurningEveryGroupOffCancelsTheOtherRowsButKeepsTheDailyLogin()
		{
			GameRun.InWorld(application =>
			{
				var controller = AddController(application);

				controller.SetAllNotification(false);

				Assert.Equal(new[] { "1", "daily" }, Scheduled().Keys.OrderBy(key => key));
				Assert.False(controller.CacheData.NotificationPreferences[(NotificationGroup)1]);
			});
		}
	}
}
