using Game.Components;
using Game.DailyLogin;
using Game.DataTables;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G20: the daily login reward, claimed when the player enters the main menu (the level manager
	/// loads its scene), from the reward the server pushed (the offline fallback: no server answers
	/// here).
	/// </summary>
	[Collection("Start")]
	public class DailyLoginComponentTests
	{
		static DailyLoginComponent AddDailyLogin(GameApplication application, string reward)
		{
			var player = RewardFacadeTests.AddPlayer(application);
			if (EventManager.Instance == null)
				player.AddComponent<EventManager>();
			player.AddComponent<Economy>();
			player.AddComponent<RewardSource>();
			var dailyLogin = player.AddComponent<DailyLoginComponent>();
			dailyLogin.PushDailyReward(JObject.Parse(reward));
			return dailyLogin;
		}

		[Fact]
		public void EnteringTheMainMenuGivesTheDaysGiftsToTheBalances()
		{
			GameRun.InWorld(application =>
			{
				var (levels, _) = LifeManagerTests.AddLives(application);
				var dailyLogin = AddDailyLogin(application, @"{ ""week"": 1, ""day"": 3, ""week_type"": 0,
					""gifts"": { ""GOLD"": 50, ""HEART"": 2 },
					""meta_file"": { ""current"": [ ""coin,50"" ], ""next"": ""[ \""bundle_a,3\"" ]"" } }");
				var economy = dailyLogin.GetComponent<Economy>();

				levels.ReturnToMainMenu();

				Assert.Equal(50, economy.GetBalance(CurrencyType.GOLD));
				Assert.Equal(2, economy.GetBalance(CurrencyType.HEART));
			});
		}

		[Fact]
		public void EnteringTheMainMenuBeforeAnyRewardIsPushedTellsListenersAndGivesNothing()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = LifeManagerTests.AddLives(application);
				var dailyLogin = lives.GameObject.AddComponent<DailyLoginComponent>();
				int told = 0;
				dailyLogin.OnRewardAcquired += (sender, args) => told++;

				levels.ReturnToMainMenu().Wait();

				Assert.Equal(1, told);
				Assert.Equal(0, dailyLogin.GetComponent<Economy>().GetBalance(CurrencyType.GOLD));
			});
		}

		[Fact]
		public void ADayWithoutGiftsIsStillToldToListenersAndGivesNothing()
		{
			GameRun.InWorld(application =>
			{
				var dailyLogin = AddDailyLogin(application, @"{ ""week"": 1, ""day"": 4, ""week_type"": 0,
					""meta_file"": { ""current"": [], ""next"": [] } }");
				int told = 0;
				dailyLogin.OnRewardAcquired += (sender, args) => told++;

				dailyLogin.OfflineCheckDailyReward();

				Assert.Equal(1, told);
				Assert.Equal(0, dailyLogin.GetComponent<Economy>().GetBalance(CurrencyType.GOLD));
			});
		}
	}
}
