/*
 * Sets up the notification controller on a fresh player with three rows: daily (group 0,
 * DAILY_LOGIN setting), tle (group 1, a fixed fire date plus a two-hour time after it) and lives
 * (group 1, 3600 seconds plus a 30-minute offset). Helpers read the native notification system's
 * private scheduled map and push-token delegate by reflection, so assertions see what the device
 * holds. Each test starts from AddController, which clears earlier schedules and stored group
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.Components;
using Game.Components.Notifications;
using Game.DailyLogin;
using Game.DataTables;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The notification controller on the player's object schedules, from the notification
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
			  ""Time"": { ""TimeOfDay"": ""02:00:00"", ""GoAfterPrevious"": true } },
			{ ""Id"": ""lives"", ""LocID"": ""LivesFull"", ""NotificationGroup"": 1, ""TimeToTrigger"": 3600, ""Offset"": ""00:30:00"" }
		]";

		/// <summary>
		/// What the device keeps scheduled, by key.
		/// </summary>
		static Dictionary<string, NotificationArgs> Scheduled()
		{
			// The field is found by name, so renaming it in NativeNotificationSystem breaks every
			// test here.
			return (Dictionary<string, NotificationArgs>)typeof(NativeNotificationSystem)
				.GetField("scheduled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NativeNotificationSystem.Instance);
		}

		/// <summary>
		/// How many of the device's push-token listeners are the controller's.
		/// </summary>
		static int TokenListeners(NotificationController controller)
		{
			var listeners = (Delegate)typeof(NativeNotificationSystem)
				.GetField("OnPushTokenRegistered", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NativeNotificationSystem.Instance);
			// A null delegate counts as zero; only entries whose Target is this controller count,
			// so other subscribers don't change the result.
			return listeners?.GetInvocationList().Count(listener => listener.Target == controller) ?? 0;
		}

		internal static NotificationController AddController(GameApplication application, bool withDailyLogin = false)
		{
			// Clearing notifications and the preference stored under the controller's type name
			// keeps schedules and group settings from an earlier test out of this one.
			NativeNotificationSystem.Instance.CancelAllLocalNotifications();
			AppPreferences.SetPreference(nameof(NotificationController), (string)null);
			var player = RewardFacadeTests.AddPlayer(application);
			if (withDailyLogin)
			{
				if (EventManager.Instance == null)
					player.AddComponent<EventManager>();
				player.AddComponent<DailyLoginComponent>();
			}
			DataTableTests.AddTable<NotificationDataTable>(application, Rows);
			player.AddComponent<UserDataProviderController>();
			// The table and user data provider go in first; the tests expect scheduling to be done
			// once this call returns.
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
				// Sorting makes the check independent of dictionary order; "1" is the gift
				// reminder, not a table row.
				Assert.Equal(new[] { "1", "daily", "lives", "tle" }, scheduled.Keys.OrderBy(key => key));
				Assert.Equal("GiftAvailable", scheduled["1"].Message);
				Assert.Equal("DAILY_LOGIN", scheduled["1"].Action);
				// Offset is relative to now, so now plus it must land within the minute before
				// tomorrow at 20:00, the daily row's TimeOfDay.
				Assert.InRange(now + scheduled["1"].Offset - DateTime.Today.AddDays(1).AddHours(20), TimeSpan.FromMinutes(-1), TimeSpan.Zero);
				// The fire time 2100-01-01 10:00 plus the two-hour Time after it gives 12:00.
				Assert.InRange(now + scheduled["tle"].Offset - new DateTime(2100, 1, 1, 12, 0, 0), TimeSpan.FromMinutes(-1), TimeSpan.Zero);
				// A relative row falls due its seconds and its offset after now.
				Assert.InRange(scheduled["lives"].Offset - TimeSpan.FromMinutes(90), TimeSpan.FromMinutes(-1), TimeSpan.Zero);
			});
		}

		[Fact]
		public void AGroupTurnedOffIsCancelledAtOnceAndStaysOffAtTheNextStart()
		{
			GameRun.InWorld(application =>
			{
				var controller = AddController(application);

				// Group 1 holds tle and lives, so only the gift and the group-0 daily row stay.
				controller.SetNotificationGroupAbility((NotificationGroup)1, false);
				Assert.Equal(new[] { "1", "daily" }, Scheduled().Keys.OrderBy(key => key));

				var player = controller.GameObject;
				// A new controller on a cleared device must take the off setting from what was
				// stored, since the reset in AddController isn't repeated.
				controller.Destroy();
				NativeNotificationSystem.Instance.CancelAllLocalNotifications();
				player.AddComponent<NotificationController>();
				Assert.Equal(new[] { "1", "daily" }, Scheduled().Keys.OrderBy(key => key));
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
				// The all-off switch is kept per group in CacheData, while the gift and daily rows
				// stay scheduled.
				Assert.False(controller.CacheData.NotificationPreferences[(NotificationGroup)1]);
			});
		}

		[Fact]
		public void EachClaimedDailyLoginSchedulesTheGiftAgainAndAStoppedControllerHearsNoMoreTokens()
		{
			GameRun.InWorld(application =>
			{
				var controller = AddController(application, withDailyLogin: true);
				controller.SetNotificationGroupAbility((NotificationGroup)1, true);
				// After turning group 1 on, the controller holds exactly one push-token listener.
				Assert.Equal(1, TokenListeners(controller));
				// The gift is cancelled so the check below shows the daily reward check schedules
				// it again.
				NativeNotificationSystem.Instance.CancelLocalNotification("1");

				controller.GetComponent<DailyLoginComponent>().OfflineCheckDailyReward();

				Assert.Equal("GiftAvailable", Scheduled()["1"].Message);
				controller.Destroy();
				Assert.Equal(0, TokenListeners(controller));
			});
		}

		/// <summary>
		/// The debug menu's cheat schedules the notifications again, due ten seconds from now.
		/// </summary>
		[Fact]
		public void TheCheatMakesTheScheduledNotificationsFallDueInTenSeconds()
		{
			GameRun.InWorld(application =>
			{
				AddController(application);
				// The cheat reaches the controller through the player's save, which isn't started here.
				var save = new GameObject(application.World, "Save") { Enabled = false };
				application.World.Root.AddChild(save);
				save.AddComponent<PlayerSave>();
				try
				{
					NotificationCheats.TriggerAvailableNotificationsAfter10Sec = true;
				}
				finally
				{
					// The setter reschedules at once; the flag is reset so later tests don't
					// inherit it.
					NotificationCheats.TriggerAvailableNotificationsAfter10Sec = false;
				}

				// The bounds allow for the time that passes between rescheduling and reading.
				Assert.InRange(Scheduled()["1"].Offset, TimeSpan.FromSeconds(9), TimeSpan.FromSeconds(10));
				Assert.InRange(Scheduled()["daily"].Offset, TimeSpan.FromSeconds(9), TimeSpan.FromSeconds(10));
			});
		}
	}
}
