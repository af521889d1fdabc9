using System.IO;
using Game.Boosters;
using Game.Inventories;
using Game.Components;
using Game.Scripts;
using Game.Scripts.Shuffling.ShuffleMethods;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// An in-level booster used on a tile spends one from the player's stock, counts the use
	/// and blasts the tile (or its row or column) from the board; the board rearrange booster
	/// shuffles the board with the input held, then deactivates; the skill charge booster fills the
	/// skill meter and holds the board still while it is active.
	/// </summary>
	[Collection("Start")]
	public class BoosterTests
	{
		/// <summary>
		/// A booster of the level as its scene holds it, with the template of the fake tile it
		/// shows on the board (a body), written to a data path that the action may read.
		/// </summary>
		static void WithFakeTile(GameApplication application, System.Action<string> action)
		{
			string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(data);
			var components = new TArray("Components");
			components.SetNode("0", new TObject(new TValue(TNode.TypeName, typeof(RigidBody2D).FullName)));
			new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", "FakeTile"), components).Save(Path.Combine(data, "FakeTile.bin"));
			application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));
			try
			{
				action("FakeTile.bin");
			}
			finally
			{
				TemplateManager.Default.Unload("FakeTile.bin");
				Directory.Delete(data, true);
			}
		}

		static T NewBooster<T>(GameApplication application, string fakeTile) where T : ExplosiveBoosterComponent, new()
		{
			var booster = new GameObject(application.World, typeof(T).Name).AddComponent<T>();
			application.World.Root.AddChild(booster.GameObject);
			booster.FakeTileTemplate = fakeTile;
			return booster;
		}

		/// <summary>
		/// A tile of the board, at its place.
		/// </summary>
		static Tile AddTile(Level level, int x, int y)
		{
			var tile = GameLogicTests.NewTile(level.World, "Tile" + x + y);
			level.AddTile(tile);
			tile.GameObject.WorldPosition = new Vector3(x, y, 0);
			return tile;
		}

		[Fact]
		public void UsingTheHammerOrTheColumnClearerSpendsOneFromItsStockUntilNoneIsLeft()
		{
			GameRun.InWorld(application => WithFakeTile(application, fakeTile =>
			{
				var inventory = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				inventory.AddItem(InventoryConstants.HAMMER, 2);
				inventory.AddItem(InventoryConstants.COLUMN_CLEARER, 1);
				var level = GameLogicTests.LoadBoard(application);
				var hammer = NewBooster<Hammer>(application, fakeTile);
				var columnClearer = NewBooster<ColumnClearerBooster>(application, fakeTile);

				var tiles = new[] { AddTile(level, 0, 0), AddTile(level, 1, 0), AddTile(level, 2, 0) };

				hammer.UseOnTile(tiles[0]);
				Assert.Equal(1, Api.Inventories.GetInventoryValue(InventoryConstants.HAMMER));
				hammer.UseOnTile(tiles[1]);
				columnClearer.UseOnTile(tiles[2]);

				Assert.Equal(2, hammer.UsageCount);
				Assert.False(inventory.Items.ContainsKey(InventoryConstants.HAMMER));
				Assert.False(inventory.Items.ContainsKey(InventoryConstants.COLUMN_CLEARER));
				GameLogicTests.RunCollections(tiles);
			}));
		}

		/// <summary>
		/// The hammer blasts the tile it is used on from the board, the row clearer the tiles of
		/// that tile's row; each shows its fake tile, then is deactivated and tells it.
		/// </summary>
		[Fact]
		public void TheHammerBlastsItsTileFromTheBoardAndTheRowClearerItsRow()
		{
			GameRun.InWorld(application => WithFakeTile(application, fakeTile =>
			{
				RewardFacadeTests.AddPlayer(application);
				var level = GameLogicTests.LoadBoard(application);
				var tiles = new[] { AddTile(level, 0, 0), AddTile(level, 1, 0), AddTile(level, 0, 1) };
				var hammer = NewBooster<Hammer>(application, fakeTile);
				var rowClearer = NewBooster<RowClearerBooster>(application, fakeTile);
				int deactivated = 0;
				rowClearer.OnBoosterDeactivated += () => deactivated++;

				hammer.UseOnTile(tiles[2]);
				GameLogicTests.RunCollections(tiles);
				Assert.Equal(new[] { tiles[0], tiles[1] }, level.AllTiles);

				rowClearer.UseOnTile(tiles[0]);
				GameLogicTests.RunCollections(tiles);
				Assert.Empty(level.AllTiles);
				Assert.Equal(1, deactivated);
				Assert.Null(rowClearer.FakeTileObject);
				Assert.False(rowClearer.IsActive);
			}));
		}

		/// <summary>
		/// The level's boosters are found as it starts, and a move tallies them.
		/// </summary>
		[Fact]
		public void TheLevelsBoostersAreFoundAsItStartsAndAMoveTalliesThem()
		{
			GameRun.InWorld(application =>
			{
				var hammer = NewBooster<Hammer>(application, null);
				var skillCharge = new GameObject(application.World, "SkillCharge").AddComponent<SkillChargeBooster>();
				application.World.Root.AddChild(skillCharge.GameObject);
				var logic = GameLogicTests.LoadLevel(application, 20);

				logic.Move(null);

				Assert.Same(hammer, logic.HammerSkill);
				Assert.Same(skillCharge, logic.SkillChargeBooster);
				Assert.Equal(19, logic.MovesCount);
			});
		}

		/// <summary>
		/// The skill charge booster fills the meter of the character in play.
		/// </summary>
		[Fact]
		public void TheSkillChargeBoosterFillsTheSkillMeter()
		{
			GameRun.InWorld(application =>
			{
				var (_, skill) = CharacterSkillTests.LoadLevelWithSkill(application, "g11charge", 4);

				new GameObject(application.World, "SkillCharge").AddComponent<SkillChargeBooster>().Use();

				Assert.Equal(4, skill.SkillScore);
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
