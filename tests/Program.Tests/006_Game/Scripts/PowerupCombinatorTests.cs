using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Powerups;
using Game.Scripts.Stages;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// G08: each frame the powerup combinator looks for a cluster of three or more neighbouring
	/// powerups that a combo of the tile connection table names, and merges it: its tiles are held in
	/// place while the merge runs and let go once the combo's effect is shown.
	/// </summary>
	[Collection("Start")]
	public class PowerupCombinatorTests
	{
		[Fact]
		public void ThreeNeighbouringPowerupsOfAComboAreHeldWhileTheyMerge()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var level = GameLogicTests.LoadLevel(application, 20).Level;
				var board = level.GameObject;
				var tilesObject = new GameObject(world, "Tiles");
				board.AddChild(tilesObject);
				tilesObject.AddComponent<TilesParent>();
				var settings = new GameObject(world, "Settings");
				world.Root.AddChild(settings);
				settings.AddComponent<GameSettings>().MaxNeighbourDistance = 1.5f;
				board.AddComponent<StagedLevel>();
				var table = board.AddComponent<TileConnectionDataTable>();
				table.FileName = System.IO.Path.GetTempFileName();
				System.IO.File.WriteAllText(table.FileName, @"[ { ""Id"": ""PowerupCombos"", ""Value"": [ { ""Ids"": [ ""rocket"" ], ""vfxToSpawn"": ""RocketCombo"" } ] } ]");
				table.RefreshTable();
				System.IO.File.Delete(table.FileName);
				var tiles = new[] { ("rocket", 0), ("rocket", 1), ("rocket", 2), ("bomb", 5) }.Select(kind =>
				{
					var tile = GameLogicTests.NewTile(world, kind.Item1);
					tile.GameObject.AddComponent<Tag>().TagName = kind.Item1;
					level.AddTile(tile);
					tile.GameObject.WorldPosition = new Vector3(kind.Item2, 0, 0);
					return tile;
				}).ToArray();
				var combinator = board.AddComponent<PowerupCombinator>();
				combinator.OnStart();

				combinator.OnPostUpdate();
				Assert.Equal(new[] { true, true, true, false }, tiles.Select(tile => tile.Pinned));

				GameLogicTests.RunOut(world.Root.GetComponents<Coroutine>().Last());
				world.TimeManager.Dispatch();
				Assert.False(combinator.IsMerging);
				Assert.All(tiles, tile => Assert.False(tile.Pinned));
			});
		}
	}
}
