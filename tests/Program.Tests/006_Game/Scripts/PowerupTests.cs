using System.Collections.Generic;
using System.Linq;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.Powerups;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A powerup tile the player taps is collected, and its collection fires it: the hub hears
	/// of the trigger, and the level collects the tiles it hits, a bomb the tiles inside its
	/// explosion area, a disco ball the board's tiles of its target types.
	/// </summary>
	[Collection("Start")]
	public class PowerupTests
	{
		/// <summary>
		/// A tile of the board with its colour.
		/// </summary>
		static Tile AddTile(Level level, string colour)
		{
			var tile = GameLogicTests.NewTile(level.World, colour);
			tile.GameObject.AddComponent<Game.Components.Tag>().TagName = colour;
			level.AddTile(tile);
			return tile;
		}

		/// <summary>
		/// The powerup on a tile of the board (a cluster of its own in the board's clusterizer, as
		/// it makes a lone tile's), started as on a running board.
		/// </summary>
		static T AddPowerup<T>(Level level, System.Action<T> setUp) where T : Powerup, new()
		{
			var tile = GameLogicTests.NewTile(level.World, typeof(T).Name);
			var cluster = new Cluster(Time.Zero, ClusterProviderType.OnTapCluster, tile);
			cluster.AddElement(new ClusterElement { Tile = tile });
			Game.Components.Find.First<Clusterizer>().OverrideTileCluster(tile, cluster);
			level.AddTile(tile);
			var powerup = tile.GameObject.AddComponent<T>();
			setUp(powerup);
			powerup.OnStart();
			return powerup;
		}

		[Fact]
		public void ATappedBombHitsTheTilesInItsAreaAndADiscoBallTheTilesOfItsTargetTypes()
		{
			GameRun.InWorld(application =>
			{
				var level = GameLogicTests.LoadBoard(application);
				var clusterizer = new GameObject(level.World, "Clusterizer");
				level.World.Root.AddChild(clusterizer);
				clusterizer.AddComponent<Clusterizer>();
				var near = AddTile(level, "leaf");
				var berries = new[] { AddTile(level, "berry"), AddTile(level, "berry") };
				var triggered = new List<Tile>();
				EventManager.Instance.OnPowerUpTriggered += triggered.Add;
				var bomb = AddPowerup<Explosive>(level, explosive =>
				{
					var area = explosive.GameObject.AddComponent<BoxCollider2D>();
					area.InvokeTriggerEnter2D(near.GameObject.GetComponent<Collider2D>());
					explosive.ExplosionAreaTriggers = new List<Collider2D> { area };
				});
				var discoBall = AddPowerup<DiscoBall>(level, disco => disco.TargetTileTypes = new List<string> { "berry" });
				var tiles = level.AllTiles.ToList();
				var (bombTile, discoTile) = (bomb.GameObject.GetComponent<Tile>(), discoBall.GameObject.GetComponent<Tile>());

				bombTile.OnPointerDown();
				GameLogicTests.RunCollections(tiles);
				GameLogicTests.RunCollections(tiles);
				Assert.Equal(berries.Append(discoTile), level.AllTiles);

				discoTile.OnPointerDown();
				GameLogicTests.RunCollections(tiles);
				GameLogicTests.RunCollections(tiles);
				Assert.Empty(level.AllTiles);
				Assert.Equal(new[] { bombTile, discoTile }, triggered);
			});
		}
	}
}
