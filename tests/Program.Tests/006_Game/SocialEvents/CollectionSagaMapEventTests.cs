/*
 * Checks how a running collection event reaches the board, each test inside a fresh world from
 * GameRun.InWorld with level 20 loaded and lives added. The first test feeds the SEM a server
 * event list and scores a collected cluster. The second puts a collection event straight into the
 * SEM's save data and counts the items a spawn handler requests as tiles are pressed.
 */
using System.Collections.Generic;
using Game.DataTables;
using Game.Online;
using Game.Scripts.Events;
using Game.Scripts.Spawning;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// A collection event reads the tag it collects from its tunings; once a level starts, the
	/// tiles of that tag collected in a match count towards its score when the match is over. A
	/// level's collectible spawn handler takes the item of the tile type the running collection
	/// event spawns, and asks the board for one queued item after each move.
	/// </summary>
	[Collection("Start")]
	public class CollectionSagaMapEventTests
	{
		[Fact]
		public void TheTilesOfTheEventsTagCollectedInALevelsMatchRaiseItsScore()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				var (_, lives) = LifeManagerTests.AddLives(application);
				var sem = lives.GameObject.AddComponent<SEMComponent>();
				var answer = new NetworkMessage();
				// The event's times span the present so it runs; _tag_to_collect names the counted
				// tag, and the milestone at 5 stays above the expected score of 2.
				answer.SetParam("events", JObject.Parse(@"{ ""berries"": { ""Id"": ""berries"", ""Type"": ""CollectionSagaMapEvent"", ""Tag"": ""berries"",
					""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00"",
					""EventTunings"": { ""_tag_to_collect"": ""berry"" }, ""Milestones"": { ""1"": { ""_condition"": 5, ""_reward"": { ""GOLD"": 10 } } } } }"));
				sem.ReceiveEvents(answer);
				var berries = Assert.IsType<CollectionSagaMapEvent>(Assert.Single(sem.RunningEvents));
				// This must come before the match, since tiles count only once a level has
				// started.
				EventManager.Instance.OnLevelStarted();
				var tiles = GameLogicTests.NewCluster(application, 3);
				// Only two of the three tiles carry the tag, so the score should be 2, not 3.
				tiles[0].GameObject.Tags.Add("berry");
				tiles[2].GameObject.Tags.Add("berry");

				tiles[1].OnPointerDown();
				GameLogicTests.RunCollections(tiles);

				Assert.Equal(2, berries.Scoring.Score);
			});
		}

		[Fact]
		public void TheSpawnHandlerAsksForOneItemOfTheCollectionEventsTileAfterEachMove()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				var (_, lives) = LifeManagerTests.AddLives(application);
				var berries = new CollectionEvent();
				// Reflection sets the tile type, the key the handler looks up in the item table.
				typeof(CollectionEvent).GetProperty(nameof(berries.TileTypeToSpawn)).SetValue(berries, "berry");
				// The event goes in as an offline event under "berries" instead of arriving from
				// the server.
				lives.GameObject.AddComponent<SEMComponent>().SaveData.OfflineEvents["berries"] = berries;
				// Two spawnable items, so picking berry shows the choice follows the event's tile
				// type.
				var items = DataTableTests.AddTable<ItemDataTable>(application, @"[
					{ ""Id"": ""leaf"", ""EnabledInSpawner"": true, ""SpawnTag"": ""leaf"" },
					{ ""Id"": ""berry"", ""EnabledInSpawner"": true, ""SpawnTag"": ""berry"" } ]");
				var collectibles = new GameObject(application.World, "Collectibles");
				logic.GameObject.AddChild(collectibles);
				collectibles.AddComponent<EventManager>();
				collectibles.AddComponent<CollectiblesManager>().ItemDataTable = items;
				var handler = collectibles.AddComponent<CollectibleSpawnHandler>();
				var spawned = new List<ItemData>();
				handler.on_request_spawn_collectible = item => { spawned.Add(item); return true; };

				// Two queued items and one request per move: the third move adds nothing.
				handler.AddToSpawnQueue(2);
				GameLogicTests.NewTile(application.World, "Tile").OnPointerDown();
				Assert.Equal(new[] { items.Items["berry"] }, spawned);
				GameLogicTests.NewTile(application.World, "Tile").OnPointerDown();
				GameLogicTests.NewTile(application.World, "Tile").OnPointerDown();
				Assert.Equal(new[] { items.Items["berry"], items.Items["berry"] }, spawned);
			});
		}
	}
}
