using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Rewards;
using Game.Scripts.Quests;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// An unlocked character starts the first quest of its chain in the quests' table, the
	/// quest counts what its type counts (levels won), is fulfilled at its target, and finishing it
	/// pays its reward and starts the chain's next one.
	/// </summary>
	[Collection("Start")]
	public class QuestManagerTests
	{
		/// <summary>
		/// A loaded level, and the player holding the character "hero" and the economy, with the
		/// quests feature on, the quests' tables (hero's chain: win one level for 10 gold, then two)
		/// and the quest manager.
		/// </summary>
		internal static (Game.Scripts.GameLogic, QuestManager) AddQuests(GameApplication application)
		{
			var logic = GameBoard.GameLogicTests.LoadLevel(application, 20);
			var player = RewardFacadeTests.AddPlayer(application);
			player.GetComponent<Inventory>().AddItem(new CharacterData { Id = "hero" });
			player.AddComponent<Economy>();
			player.AddComponent<RewardFacade>();
			DataTableTests.AddTable<CharacterDataTable>(application, @"[ { ""Id"": ""hero"" } ]");
			DataTableTests.AddTable<QuestsDataTable>(application, @"[
				{ ""Id"": ""win1"", ""Type"": ""WinLevelsUsingCharacter"", ""Amount"": 1, ""Reward"": ""GOLD"", ""RewardAmount"": 10 },
				{ ""Id"": ""win2"", ""Type"": ""WinLevelsUsingCharacter"", ""Amount"": 2 } ]");
			DataTableTests.AddTable<QuestsChainsDataTable>(application, @"[ { ""Id"": ""hero"", ""Quest01"": ""win1"", ""Quest02"": ""win2"" } ]");
			((Ixtarex.Aspects.IFastAccess)player.AddComponent<Game.Tutorials.Features>()).SetFastValue(4, 0, true);
			var root = new GameObject(application.World, "OngoingQuests");
			player.AddChild(root);
			return (logic, StartManager(player, root));
		}

		/// <summary>
		/// As the player's template makes it: the manager with its quests' root (and its listener),
		/// then started.
		/// </summary>
		static QuestManager StartManager(GameObject player, GameObject root, System.Action<Quest> onFulfilled = null)
		{
			player.Enabled = false;
			var quests = player.AddComponent<QuestManager>();
			quests.OngoingQuestsRoot = root;
			quests.OnQuestFulfilled += onFulfilled;
			player.Enabled = true;
			return quests;
		}

		internal static void WinLevel(Game.Scripts.GameLogic logic)
		{
			logic.FinishLevel(Game.Scripts.GameLogic.LevelEndMode.Success, new List<QuantifiedReward>(), 5);
			GameBoard.GameLogicTests.RunOut(logic.GameObject.GetComponents<Game.Scripts.Coroutine>().Last());
		}

		[Fact]
		public void AWonLevelFulfilsTheCharactersQuestAndFinishingItStartsTheNextOfItsChain()
		{
			GameRun.InWorld(application =>
			{
				var (logic, quests) = AddQuests(application);
				var fulfilled = new List<Quest>();
				quests.OnQuestFulfilled += fulfilled.Add;
				var quest = Assert.IsType<WinLevelsUsingCharacterQuest>(quests.OngoingQuests["hero"]);
				Assert.Equal("win1", quest.QuestId);
				Assert.False(quest.Fulfilled);

				WinLevel(logic);

				Assert.Equal(1, quest.Progress);
				Assert.True(quest.Fulfilled);
				Assert.Equal(new[] { quest }, fulfilled);

				var economy = quests.GetComponent<Economy>();
				long goldWhenTheNextStarts = -1;
				quests.OnQuestStarted += _ => goldWhenTheNextStarts = economy.GetBalance(CurrencyType.GOLD);

				quests.FinishQuest(quest);

				Assert.Equal(10, goldWhenTheNextStarts);
				Assert.Equal(1, quests.FinishedQuests["hero"]);
				var next = Assert.IsType<WinLevelsUsingCharacterQuest>(quests.OngoingQuests["hero"]);
				Assert.Equal("win2", next.QuestId);
				Assert.Equal(0, next.Progress);
			});
		}

		[Fact]
		public void AStoppedManagerKeepsItsQuestsProgressInThePlayersSaveAndReadsItBackOnItsNextStart()
		{
			GameRun.InWorld(application =>
			{
				var (logic, quests) = AddQuests(application);
				quests.FinishQuest(quests.OngoingQuests["hero"]);
				WinLevel(logic);

				var player = quests.GameObject;
				var root = player.Find("OngoingQuests");
				quests.Destroy();
				Assert.Empty(root.GetComponents<Quest>());
				quests = StartManager(player, root);

				var quest = Assert.IsType<WinLevelsUsingCharacterQuest>(quests.OngoingQuests["hero"]);
				Assert.Equal("win2", quest.QuestId);
				Assert.Equal(1, quest.Progress);
				Assert.False(quest.Fulfilled);
				Assert.Equal(1, quests.FinishedQuests["hero"]);
			});
		}

		[Fact]
		public void AQuestSavedAtItsTargetIsToldFulfilledWhenTheManagerReadsItBack()
		{
			GameRun.InWorld(application =>
			{
				var (logic, quests) = AddQuests(application);
				WinLevel(logic);
				var player = quests.GameObject;
				quests.Destroy();
				var fulfilled = new List<Quest>();

				quests = StartManager(player, player.Find("OngoingQuests"), fulfilled.Add);

				Assert.Equal(new[] { quests.OngoingQuests["hero"] }, fulfilled);
				Assert.Equal("win1", fulfilled[0].QuestId);
			});
		}
	}
}
