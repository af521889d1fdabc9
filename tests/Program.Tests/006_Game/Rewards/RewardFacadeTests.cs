using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Rewards;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The reward facade hands each reward to the manager that keeps its kind.
	/// </summary>
	[Collection("Start")]
	public class RewardFacadeTests
	{
		/// <summary>
		/// A player with an inventory kept in the player's save, and the config table it starts
		/// from (empty unless rows are given).
		/// </summary>
		internal static GameObject AddPlayer(GameApplication application, string config = "[]")
		{
			DataTableTests.AddTable<ConfigDataTable>(application, config);
			var player = new GameObject(application.World, "Player");
			application.World.Root.AddChild(player);
			player.AddComponent<PlayerSaveStorage>();
			player.AddComponent<Inventory>();
			return player;
		}

		[Fact]
		public void ACharacterRewardGoesToTheInventoryAndARewardNoManagerKeepsIsNotGiven()
		{
			GameRun.InWorld(application =>
			{
				var player = AddPlayer(application);
				var inventory = player.GetComponent<Inventory>();
				var facade = player.AddComponent<RewardFacade>();

				facade.ProcessRewards(new[]
				{
					new QuantifiedReward(new CharacterData { Id = "hero" }, 2),
					new QuantifiedReward(new Currency(CurrencyType.GOLD), 5),
				});

				Assert.Equal(2, (int)Assert.Single(inventory.Items).Value);
				Assert.Equal(2, (int)inventory.Items[new CharacterData { Id = "hero" }]);
			});
		}
	}
}
