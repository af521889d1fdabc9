using Game.Boosters;
using Game.Inventories;
using Game.Scripts;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// G11: an in-level booster used on a tile spends one from the player's stock and counts the use;
	/// the skill charge booster holds the board still while it is active.
	/// </summary>
	[Collection("Start")]
	public class BoosterTests
	{
		[Fact]
		public void UsingTheHammerSpendsOneFromTheStockUntilNoneIsLeft()
		{
			GameRun.InWorld(application =>
			{
				var inventory = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				inventory.AddItem(InventoryConstants.HAMMER, 2);
				var hammer = new GameObject(application.World, "Hammer").AddComponent<Hammer>();

				hammer.UseOnTile();
				Assert.Equal(1, Api.Inventories.GetInventoryValue(InventoryConstants.HAMMER));
				hammer.UseOnTile();

				Assert.Equal(2, hammer.UsageCount);
				Assert.False(inventory.Items.ContainsKey(InventoryConstants.HAMMER));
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
