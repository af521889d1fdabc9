using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Components;
using Game.Online;
using Game.DataTables;
using Game.Levels;
using Game.Rewards;
using Game.SaveData;
using Game.SideProgress;
using Game.SideProgress.BattlePass;
using Ixtarex.Engine;
using Game;
using System;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.SideProgress
{
	/// <summary>
	/// The battle pass takes its rewards in free and premium pairs, one pair a tier; the tiers
	/// up to the saved claim level are unlocked, their free rewards counted as taken, and their
	/// premium rewards wait until the pass is bought.
	/// </summary>
	[Collection("Start")]
	public class BattlePassManagerTests
	{
		[Fact]
		public void PremiumRewardsOfTheUnlockedTiersWaitUntilThePassIsBought()
		{
			GameRun.InWorld(application =>
			{
				var storage = RewardFacadeTests.AddPlayer(application).GetComponent<PlayerSaveStorage>();
				var save = new SideProgressEventSaveData.BattlePassData { RewardClaimLevel = 2 };
				var pass = new BattlePassManager(() => save, storage, size: 3);
				var rewards = new[] { CurrencyType.GOLD, CurrencyType.GEM, CurrencyType.COINS, CurrencyType.Kit, CurrencyType.Life, CurrencyType.HEART }
					.Select(type => new QuantifiedReward(new Currency(type), 1)).ToList();

				pass.FillBattlePass(rewards);
				var tiers = pass.Tiers.ToList();
				Assert.Equal((rewards[1], rewards[0]), (tiers[0].RewardOne.QuantifiedReward, tiers[0].RewardTwo.QuantifiedReward));
				Assert.Equal((rewards[5], rewards[4]), (tiers[2].RewardOne.QuantifiedReward, tiers[2].RewardTwo.QuantifiedReward));
				Assert.Equal(new[] { true, true, false }, tiers.Select(tier => tier.IsUnlocked));
				Assert.Equal(new[] { RewardState.CLAIMED, RewardState.CLAIMED, RewardState.UNLOCKED }, tiers.Select(tier => tier.RewardTwo.State));
				Assert.Equal(new Reward[] { tiers[0].RewardOne, tiers[1].RewardOne }, pass.UnclaimedRewards);

				pass.IsPurchased = true;
				pass.UnlockTiersUntil(2);
				Assert.True(save.IsBattlePassPurchased);
				Assert.Empty(pass.UnclaimedRewards);
				Assert.Equal(RewardState.UNLOCKED, tiers[2].RewardOne.State);
			});
		}

		/// <summary>
		/// The side-progress manager starts among the player's components (its tables, online
		/// component, clock and campaign found in the world), makes its pass from the player's save,
		/// and a pass bought through the battle-pass data provider is kept in that save. An event
		/// downloaded in an earlier run has its level line read from the campaign table; without its
		/// DLC mounted it is not made active, and the manager goes on to read the events the player
		/// took part in from its save.
		/// </summary>
		[Fact]
		public void TheSideProgressManagerStartsWithItsPassAndAPassBoughtThroughTheProviderIsSaved()
		{
			GameRun.InWorld(application =>
			{
				LifeManagerTests.AddLives(application);
				var root = new GameObject(application.World, "GameRoot") { Enabled = false };
				application.World.Root.AddChild(root);
				root.AddComponent<EasyOnlineComponent>();
				var campaign = root.AddComponent<CampaignDataTable>();
				var side = new GameObject(application.World, "SideProgress") { Enabled = false };
				application.World.Root.AddChild(side);
				var manager = side.AddComponent<SideProgressManager>();
				manager.SaveData.DownloadedEvents.Add("Spring");
				manager.SaveData.ParticipatedEventNames.Add("Winter");

				side.Enabled = true;
				Assert.NotNull(manager.BattlePass);
				Assert.Null(manager.ActiveEvent);
				Assert.True(campaign.ContainsLevelLine("Spring"));
				Assert.Contains("Winter", manager.ParticipatedEventNames);

				side.AddComponent<BattlePassDataProvider>().PurchaseBattlePass();
				Assert.True(manager.SaveData.BattlePass.IsBattlePassPurchased);
			});
		}

		/// <summary>
		/// Once the DLC manager has mounted the content pack of the TLE config table's running
		/// event, the event is added once (its level line, named after that pack, joins the level
		/// manager's lines and is told to their listeners), becomes the active event and is
		/// started; a scene load before and after that does not throw.
		/// </summary>
		[Fact]
		public void TheConfiguredEventBecomesActiveOnceItsPackIsMountedAndScenesLoadAroundIt()
		{
			GameRun.InWorld(application =>
			{
				var (levels, _) = LifeManagerTests.AddLives(application);
				var now = System.DateTimeOffset.UtcNow;
				DataTableTests.AddTable<TLEConfigDataTable>(application, $@"[ {{ ""TLEActiveEventName"": ""Autumn"", ""LevelLineName"": ""Autumn"", ""IsNotEndTimeValid"": true,
					""TLEStartTime"": {now.AddDays(-1).ToUnixTimeMilliseconds()}, ""TLEEndTime"": {now.AddDays(6).ToUnixTimeMilliseconds()} }} ]");
				var root = new GameObject(application.World, "GameRoot") { Enabled = false };
				application.World.Root.AddChild(root);
				root.AddComponent<CampaignDataTable>();
				var side = new GameObject(application.World, "SideProgress") { Enabled = false };
				application.World.Root.AddChild(side);
				var manager = side.AddComponent<SideProgressManager>();
				var linesTold = new List<string>();
				levels.LevelLineChanged.Subscribe(args => linesTold.Add(args.LevelLine.Name));

				side.Enabled = true;
				for (int update = 0; update < 3; update++)
					manager.OnUpdate();
				levels.ReturnToMainMenu().Wait();
				Assert.Null(manager.ActiveEvent);

				// The DLC host has installed the event's pack; the manager holds it mounted.
				var pack = ((IDownloadableContent)manager.ConfiguredEvent).MandatoryDlcs.Single();
				((Dictionary<string, string>)typeof(DlcManager).GetField("mountedDLCs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(DlcManager.Instance))[pack] = pack;
				manager.OnUpdate();
				var active = manager.ActiveEvent;
				manager.OnUpdate();

				Assert.Same(active, manager.ActiveEvent);
				Assert.Equal(("Autumn", true), (active.Name, active.IsActive));
				Assert.Equal(new[] { "TLE_Autumn" }, linesTold.Where(name => name == pack));
				Assert.Equal(pack, levels.LevelLines[LevelType.Event].Name);
				levels.ReturnToMainMenu().Wait();
			});
		}

		/// <summary>
		/// When the TLE config table names another event while one runs, the running event is
		/// removed and the newly configured one (its pack mounted) becomes the active, started event.
		/// </summary>
		[Fact]
		public void ANewlyConfiguredEventTakesThePlaceOfTheRunningOne()
		{
			GameRun.InWorld(application =>
			{
				var (levels, _) = LifeManagerTests.AddLives(application);
				var now = System.DateTimeOffset.UtcNow;
				string config(string name) => $@"[ {{ ""TLEActiveEventName"": ""{name}"", ""LevelLineName"": ""{name}"", ""IsNotEndTimeValid"": true,
					""TLEStartTime"": {now.AddDays(-1).ToUnixTimeMilliseconds()}, ""TLEEndTime"": {now.AddDays(6).ToUnixTimeMilliseconds()} }} ]";
				var table = DataTableTests.AddTable<TLEConfigDataTable>(application, config("Autumn"));
				DataTableTests.AddTable<CampaignDataTable>(application, @"[ { ""Id"": ""island"", ""Pois"": [] } ]");
				var mounted = (Dictionary<string, string>)typeof(DlcManager).GetField("mountedDLCs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(DlcManager.Instance);
				mounted["TLE_Autumn"] = mounted["TLE_Winter"] = "pack";
				var side = new GameObject(application.World, "SideProgress") { Enabled = false };
				application.World.Root.AddChild(side);
				var manager = side.AddComponent<SideProgressManager>();
				side.Enabled = true;
				manager.OnUpdate();
				Assert.Equal(("Autumn", true), (manager.ActiveEvent.Name, manager.ActiveEvent.IsActive));

				levels.CurrentLevel.Data.Chapter = 1;
				DataTableTests.ReadRows(table, config("Winter"));
				manager.OnUpdate();

				Assert.Equal(("Winter", true), (manager.ActiveEvent.Name, manager.ActiveEvent.IsActive));
			});
		}

		/// <summary>
		/// The pass's tiers hold the rewards of the TLE level rows, two rows a tier (the free
		/// reward first, the extra one second), when it is made and when the table is read anew.
		/// </summary>
		[Fact]
		public void ThePassHoldsTheRewardsOfTheTLELevelRows()
		{
			GameRun.InWorld(application =>
			{
				LifeManagerTests.AddLives(application);
				string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(data);
				foreach (var id in new[] { "GOLD", "GEM", "COINS", "HEART" })
					File.WriteAllText(Path.Combine(data, $"TLELevels.{id}.json"), $@"[ {{ ""Id"": ""{id}"", ""Amount"": 5 }} ]");
				application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));
				var table = Find.First<TLELevelDataTable>();
				DataTableTests.ReadRows(table, @"[ { ""Id"": ""e1"", ""RewardPool"": ""GOLD"" }, { ""Id"": ""e2"", ""RewardPool"": ""GEM"" } ]");
				var side = new GameObject(application.World, "SideProgress") { Enabled = false };
				application.World.Root.AddChild(side);
				side.AddComponent<CampaignDataTable>();
				var manager = side.AddComponent<SideProgressManager>();

				side.Enabled = true;
				var tier = manager.BattlePass.Tiers.First();
				Assert.Equal(("GEM", "GOLD"), (tier.RewardOne.Id, tier.RewardTwo.Id));

				DataTableTests.ReadRows(table, @"[ { ""Id"": ""e1"", ""RewardPool"": ""COINS"" }, { ""Id"": ""e2"", ""RewardPool"": ""HEART"" } ]");
				Directory.Delete(data, true);
				Assert.Equal(("HEART", "COINS"), (tier.RewardOne.Id, tier.RewardTwo.Id));
			});
		}
	}
}
