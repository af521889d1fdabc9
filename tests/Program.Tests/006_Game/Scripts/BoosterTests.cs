using Game.Boosters;
using Game.Inventories;
using Game.Components;
using Game.Scripts;
using Game.Scripts.Shuffling.ShuffleMethods;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// G11: an in-level booster used on a tile spends one from the player's stock and counts the use;
	/// the board rearrange booster shuffles the board with the input held, then deactivates; the
	/// skill charge booster holds the board still while it is active.
	/// </summary>
	[Collection("Start")]
	public class BoosterTests
	{
		[Fact]
		public void UsingTheHammerOrTheColumnClearerSpendsOneFromItsStockUntilNoneIsLeft()
		{
			GameRun.InWorld(application =>
			{
				var inventory = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				inventory.AddItem(InventoryConstants.HAMMER, 2);
				inventory.AddItem(InventoryConstants.COLUMN_CLEARER, 1);
				var hammer = new GameObject(application.World, "Hammer").AddComponent<Hammer>();
				var columnClearer = new GameObject(application.World, "ColumnClearer").AddComponent<ColumnClearerBooster>();

				hammer.UseOnTile();
				Assert.Equal(1, Api.Inventories.GetInventoryValue(InventoryConstants.HAMMER));
				hammer.UseOnTile();
				columnClearer.UseOnTile();

				Assert.Equal(2, hammer.UsageCount);
				Assert.False(inventory.Items.ContainsKey(InventoryConstants.HAMMER));
				Assert.False(inventory.Items.ContainsKey(InventoryConstants.COLUMN_CLEARER));
			});
		}

		[Fact]
		public void TheBoardRearrangeBoosterHoldsTheInputWhileItShufflesTheBoardThenDeactivates()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				GameLogicTests.LoadBoard(application);
				var input = new GameObject(world, "Input").AddComponent<InputHandler>();
				var boosterObject = new GameObject(world, "BoardRearrange");
				world.Root.AddChild(boosterObject);
				var booster = boosterObject.AddComponent<BoardRearrangeBooster>();
				// The ordered shuffle leaves the tiles in place: no animator is needed to show them.
				booster.ShuffleMethod = boosterObject.AddComponent<OrderedShuffle>();
				int deactivated = 0;
				booster.OnRearrangeBoosterDeactivated += () => deactivated++;

				booster.Use();
				Assert.True(booster.IsActive);
				Assert.True(input.IsBlocked);

				GameLogicTests.RunOut(boosterObject.GetComponent<Coroutine>());
				Assert.False(input.IsBlocked);
				Assert.False(booster.IsActive);
				Assert.Equal(1, deactivated);
				Assert.Equal(1, booster.UsageCount);
			});
		}

		[Fact]
		public void TheSkillChargeBoosterHoldsTheBoardsBodiesInPlaceUntilItIsDeactivated()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var board = new GameObject(world, "Level") { Enabled = false };
				world.Root.AddChild(board);
				var level = board.AddComponent<Level>();
				var body = new GameObject(world, "Body");
				board.AddChild(body);
				body.AddComponent<RigidBody2D>();
				var part = new GameObject(world, "Part");
				body.AddChild(part);
				part.AddComponent<RigidBody2D>();
				body.transform.localPosition = new Vector3(1, 2, 0);
				var booster = new GameObject(world, "SkillCharge").AddComponent<SkillChargeBooster>();
				int deactivated = 0;
				booster.OnSkillChargeBoosterDeactivated += () => deactivated++;

				booster.Use();
				body.transform.localPosition = new Vector3(5, 5, 0);
				level.OnUpdate();
				Assert.Equal(new Vector3(1, 2, 0), body.transform.localPosition);

				booster.Deactivate();
				body.transform.localPosition = new Vector3(5, 5, 0);
				level.OnUpdate();
				Assert.Equal(new Vector3(5, 5, 0), body.transform.localPosition);
				Assert.False(booster.IsActive);
				Assert.Equal(1, deactivated);
			});
		}
	}
}
