using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.LevelEnd;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Conditions;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.LevelEnd
{
	/// <summary>
	/// G13: reaching a level's goal starts its level-end sequence, which turns the moves left into
	/// the level-end bombing, shows the confetti and gives the player the level's pool rewards;
	/// on its start the action points carried on the board become the pool's one currency reward.
	/// </summary>
	[Collection("Start")]
	public class LevelEndSequenceTests
	{
		[Fact]
		public void ReachingTheGoalStartsTheLevelEndWithTheMovesLeftAndGivesThePoolRewards()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<RewardFacade>();
				var logic = GameLogicTests.LoadLevel(application, 4);
				logic.CampaignLevelSettings = new CampaignLevelSettings();
				var board = logic.Level.GameObject;
				var levelEnd = new GameObject(application.World, "LevelEnd");
				application.World.Root.AddChild(levelEnd);
				levelEnd.AddComponent<AudioManager>();
				levelEnd.AddComponent<TargetCellGeneratorAfterLevel>();
				var bombing = levelEnd.AddComponent<LevelEndBombing>();
				var sequence = levelEnd.AddComponent<LevelEndSequence>();
				logic.PoolRewards.Add(new QuantifiedReward(new CharacterData { Id = "hero" }, 1));
				var leaf = GameLogicTests.NewTile(application.World, "leaf");
				leaf.CounterTag = "leaf";
				leaf.NumForWin = 1;
				var counter = leaf.GameObject.AddComponent<CollectionCounter>();
				board.AddChild(leaf.GameObject);
				var goalObject = new GameObject(application.World, "Goal") { Enabled = false };
				logic.VictoryCondition.GameObject.AddChild(goalObject);
				goalObject.AddComponent<TileCollectionCondition>().SubTileTypeToCollect = new List<string> { "leaf" };
				goalObject.Enabled = true;

				logic.Move(null);
				counter.Count("leaf", 1);

				Assert.True(logic.Level.LevelEnd);
				Assert.Same(bombing, sequence.LevelEndBombing);
				Assert.NotNull(levelEnd.Find("LevelEndConfetti").GetComponent<LevelEndConfetti>());
				Assert.Equal(1, (int)player.GetComponent<Inventory>().Items[new CharacterData { Id = "hero" }]);
			});
		}

		[Fact]
		public void TheActionPointsCarriedOnTheBoardBecomeTheLevelsOnlyCurrencyRewardAndOtherCurrencyIsGivenAtOnce()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var economy = player.AddComponent<Economy>();
				player.AddComponent<RewardFacade>();
				PersistenceManager.Local.Set(StorageKeys.PersistedPTSBoard, 12);
				var logic = GameLogicTests.LoadLevel(application, 4);
				logic.PoolRewards.Add(new QuantifiedReward(new Currency(CurrencyType.GOLD), 5));
				logic.PoolRewards.Add(new QuantifiedReward(new Currency(CurrencyType.ActionPoints), 3, enums.GameSource.PointsBoard));
				var levelEnd = new GameObject(application.World, "LevelEnd");
				application.World.Root.AddChild(levelEnd);

				levelEnd.AddComponent<LevelEndSequence>();

				Assert.Equal(5, economy.GetBalance(CurrencyType.GOLD));
				var points = Assert.Single(logic.PoolRewards);
				Assert.Equal(CurrencyType.ActionPoints, ((Currency)points.Reward).Type);
				Assert.Equal(12, points.Amount);
			});
		}
	}
}
