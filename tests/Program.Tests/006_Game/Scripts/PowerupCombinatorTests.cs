using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.Powerups;
using Game.Scripts.Stages;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// Each frame the powerup combinator looks for a cluster of three or more neighbouring
	/// powerups that a combo of the tile connection table names, and merges it: its tiles are held in
	/// place while the merge runs, the hub hears of the combo, and its tiles leave the board once
	/// the combo's effect is shown.
	/// </summary>
	[Collection("Start")]
	public class PowerupCombinatorTests
	{
		/// <summary>
		/// A loaded level whose tiles of these tags lie in a row at these columns, one apart (the
		/// neighbour distance is 1.5), and the combinator on it with a combo of rockets.
		/// </summary>
		static (PowerupCombinator, Tile[]) Board(GameApplication application, params (string Tag, int Column)[] kinds)
			=> Board(application, @"{ ""Ids"": [ ""rocket"" ], ""vfxToSpawn"": ""RocketCombo"" }", kinds);

		/// <summary>
		/// The same board with the combo given (a row of the table's powerup combos).
		/// </summary>
		static (PowerupCombinator, Tile[]) Board(GameApplication application, string combo, params (string Tag, int Column)[] kinds)
		{
			var world = application.World;
			var level = GameLogicTests.LoadBoard(application);
			var board = level.GameObject;
			var settings = new GameObject(world, "Settings");
			world.Root.AddChild(settings);
			settings.AddComponent<GameSettings>().MaxNeighbourDistance = 1.5f;
			board.AddComponent<StagedLevel>();
			var table = board.AddComponent<TileConnectionDataTable>();
			DataTableTests.ReadRows(table, @"[ { ""Id"": ""PowerupCombos"", ""Value"": [ " + combo + " ] } ]");
			var tiles = kinds.Select(kind =>
			{
				var tile = GameLogicTests.NewTile(world, kind.Tag);
				tile.GameObject.AddComponent<Tag>().TagName = kind.Tag;
				level.AddTile(tile);
				tile.GameObject.WorldPosition = new Vector3(kind.Column, 0, 0);
				return tile;
			}).ToArray();
			var combinator = board.AddComponent<PowerupCombinator>();
			combinator.OnStart();
			return (combinator, tiles);
		}

		[Fact]
		public void ThreeNeighbouringPowerupsOfAComboAreHeldWhileTheyMergeThenLeaveTheBoard()
		{
			GameRun.InWorld(application =>
			{
				var (combinator, tiles) = Board(application, ("rocket", 0), ("rocket", 1), ("rocket", 2), ("bomb", 5));
				var combos = new List<Tile>();
				EventManager.Instance.OnComboSpawned += combos.Add;

				combinator.OnPostUpdate();
				Assert.Equal(new[] { true, true, true, false }, tiles.Select(tile => tile.Pinned));

				GameLogicTests.RunOut(application.World.Root.GetComponents<Coroutine>().Last());
				application.World.TimeManager.Dispatch();
				Assert.False(combinator.IsMerging);
				Assert.Contains(Assert.Single(combos), tiles.Take(3));
				Assert.Equal(new[] { tiles[3] }, combinator.GameObject.GetComponent<Level>().AllTiles);

				// Merged once, the combo is not found again.
				combinator.OnPostUpdate();
				Assert.False(combinator.IsMerging);
			});
		}

		[Fact]
		public void AComboWithBucketEffectsMergesAClusterOfOneBucketWhole()
		{
			GameRun.InWorld(application =>
			{
				var (combinator, _) = Board(application, @"{ ""Ids"": [ ""rocket"" ], ""vfxToSpawn"": ""RocketCombo"", ""midVfx"": ""RocketComboMid"", ""bigVfx"": ""RocketComboBig"" }",
					("rocket", 0), ("rocket", 1), ("rocket", 2), ("rocket", 3));

				combinator.OnPostUpdate();
				GameLogicTests.RunOut(application.World.Root.GetComponents<Coroutine>().Last());

				Assert.False(combinator.IsMerging);
				Assert.Empty(combinator.GameObject.GetComponent<Level>().AllTiles);
			});
		}

		[Fact]
		public void TwoNeighbouringPowerupsOfAComboDoNotMerge()
		{
			GameRun.InWorld(application =>
			{
				var (combinator, tiles) = Board(application, ("rocket", 0), ("rocket", 1), ("rocket", 3));

				combinator.OnPostUpdate();

				Assert.False(combinator.IsMerging);
				Assert.All(tiles, tile => Assert.False(tile.Pinned));
				// The search's clusters are not the board's: no tile joins one.
				Assert.All(tiles, tile => Assert.Empty(tile.Clusters));
			});
		}
	}
}
