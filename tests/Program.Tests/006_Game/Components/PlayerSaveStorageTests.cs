using System.IO;
using Game.Boosters;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Online;
using Ixtarex.Engine;
using Program.Tests.Online;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The player's progress kept in the save storage's file and read back.
	/// </summary>
	[Collection("Start")]
	public class PlayerSaveStorageTests
	{
		[Fact]
		public void TheInventoryOfAPlayerWhoLeftIsReadBackByTheNextStorage()
		{
			GameRun.InWorld(application =>
			{
				var first = RewardFacadeTests.AddPlayer(application);
				first.GetComponent<Inventory>().AddItem(new BoosterBomb(), 3);
				first.Destroy();

				var next = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				var item = Assert.Single(next.Items);
				Assert.IsType<BoosterBomb>(item.Key);
				Assert.Equal(3, (int)item.Value);
			});
		}

		/// <summary>
		/// The debug reset deletes the player's progress: the running inventory starts afresh and the
		/// save file holds nothing.
		/// </summary>
		[Fact]
		public void TheDebugResetDeletesTheProgressInMemoryAndInTheSaveFile()
		{
			GameRun.InWorld(application =>
			{
				var inventory = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				inventory.AddItem(new BoosterBomb(), 3);
				inventory.GameObject.GetComponent<PlayerSaveStorage>().MarkAsDirty(inventory.SerializedName, true);

				PlayerSaveStorage.ResetPlayerProgress();

				Assert.Empty(inventory.Items);
				Assert.Equal("{}", File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Save", nameof(PlayerSaveStorage) + ".json")));
			});
		}

		/// <summary>
		/// While serializing is disabled, a component that stops leaves the saved data as it was.
		/// </summary>
		[Fact]
		public void WhileSerializingIsDisabledAStoppingComponentLeavesItsSavedData()
		{
			GameRun.InWorld(application =>
			{
				var first = RewardFacadeTests.AddPlayer(application);
				var storage = first.GetComponent<PlayerSaveStorage>();
				first.GetComponent<Inventory>().AddItem(new BoosterBomb(), 3);
				storage.MarkAsDirty(nameof(Inventory));
				storage.DisableSerialize = true;
				first.GetComponent<Inventory>().AddItem(new BoosterBomb(), 2);
				first.Destroy();

				var next = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				Assert.Equal(3, (int)Assert.Single(next.Items).Value);
			});
		}

		/// <summary>
		/// Whoever waits for the save is told once the storage has read it.
		/// </summary>
		[Fact]
		public void OnSaveLoadedRunsOnceTheStorageHasReadItsSave()
		{
			GameRun.InWorld(application =>
			{
				var first = RewardFacadeTests.AddPlayer(application);
				first.GetComponent<Inventory>().AddItem(new BoosterBomb(), 3);
				first.Destroy();

				var player = new GameObject(application.World, "Player");
				application.World.Root.AddChild(player);
				Newtonsoft.Json.Linq.JToken read = null;
				var storage = new PlayerSaveStorage();
				storage.OnSaveLoaded = new Game.DeferredAction(() => read = storage.Get(nameof(Inventory)));
				player.AddComponent(storage);

				Assert.NotNull(read);
			});
		}

		/// <summary>
		/// The hourly reward chest gathers its reward pools once the player's save is
		/// chosen.
		/// </summary>
		[Fact]
		public void ChoosingTheSaveLetsTheHourlyRewardChestGatherItsPools()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<HourlyRewardDataTable>(application, @"[ { ""Id"": ""bronze"", ""NotificationRewards"": ""small"" } ]");
				var storage = RewardFacadeTests.AddPlayer(application).GetComponent<PlayerSaveStorage>();

				storage.SelectSavedData(1);
				application.Context.Update();

				Assert.NotNull(table.RewardPools);
				Assert.Equal(1, storage.SelectedData);
			});
		}

		/// <summary>
		/// All data deleted marks the storage, until a progress saved to the cloud takes the mark away.
		/// </summary>
		[Fact]
		public void AllDataDeletedIsMarkedUntilAProgressIsSavedToTheCloud()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var storage = player.GetComponent<PlayerSaveStorage>();
				player.GetComponent<Inventory>().AddItem(new BoosterBomb(), 3);

				storage.DeleteAllData();
				Assert.Empty(player.GetComponent<Inventory>().Items);
				storage.OnDataSavedToCloud(false, "save", "offline");
				Assert.True(storage.markDeleted);
				storage.OnDataSavedToCloud(true, "save", "");
				Assert.False(storage.markDeleted);
			});
		}

		/// <summary>
		/// The save the server sends (asked for by the debug request) becomes the running
		/// player's save, and the storage tells it was received.
		/// </summary>
		[Fact]
		public void TheSaveTheServerSendsBecomesTheRunningSave()
		{
			GameRun.InWorld(application =>
			{
				var root = RewardFacadeTests.AddPlayer(application);
				root.AddComponent<PurchaseManager>();
				root.AddComponent<GameSettings>();
				var save = root.AddComponent<PlayerSave>();
				save.TimeToken = 77;
				root.AddComponent<EasyOnlineComponent>();
				bool received = false;
				root.GetComponent<PlayerSaveStorage>().OnServerSaveReceived += () => received = true;

				var message = new NetworkMessage("savefromserver");
				message.SetParamString("syncData", "{\"time_token\":5}");
				var dispatcher = root.GetComponent<MessageDispatcherComponent>();
				dispatcher.IncommingMessages.Enqueue(message);
				dispatcher.OnUpdate();

				Assert.Equal(5, save.SaveData.TimeToken);
				Assert.True(received);
			});
		}

		/// <summary>
		/// A save that overrides the storage's own becomes the running progress and is written.
		/// </summary>
		[Fact]
		public void AnOverridingSaveBecomesTheRunningProgressAndIsWritten()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var storage = player.GetComponent<PlayerSaveStorage>();
				var inventory = player.GetComponent<Inventory>();
				inventory.AddItem(new BoosterBomb(), 3);
				var kept = new Newtonsoft.Json.Linq.JObject { [nameof(Inventory)] = Newtonsoft.Json.Linq.JObject.FromObject(inventory.PermanentData) };
				inventory.AddItem(new BoosterBomb(), 2);

				storage.OverrideSaveData(storage.FileName, kept);

				Assert.Equal(3, (int)Assert.Single(inventory.Items).Value);
				Assert.Contains(nameof(Inventory), File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Save", storage.FileName)));
			});
		}

		/// <summary>
		/// At login the game server sends the save it holds; one without a
		/// synchronization key makes the client write its own save out.
		/// </summary>
		[Fact]
		public void AtLoginARemoteSaveWithoutASynchronizationKeyHasTheLocalSaveWritten()
		{
			EasyOnlineSessionTests.Session(root =>
			{
				root.GetComponent<PlayerSave>().TimeToken = 77;
				root.GetComponent<PlayerSaveStorage>().MarkAsDirty(nameof(PlayerSave));
				Assert.Equal("changed", PlayerSave.State);
			}, new[] { "login_status", "{\"id\":\"u1\",\"syncData\":\"{\\\"LevelsStarted\\\":3}\"}" }, (online, server) =>
			{
				Assert.Equal(EasyOnlineComponent.EConnectionStatus.STANDBY, online.ConnectionStatus);
				Assert.Equal("saved", PlayerSave.State);
			});
		}
	}
}
