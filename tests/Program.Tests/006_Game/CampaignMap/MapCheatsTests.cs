using Game.Components;
using Game.Components.CampaignMap;
using Game.Components.Interactibles;
using Game.DataTables;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The map cheats, and the map's navigational objects when tapped, move
	/// the campaign map (which switches once a move) to the next location of the campaign table
	/// and back, and past its end nothing moves; the map's camera moves toward a narrative's POI.
	/// </summary>
	[Collection("Start")]
	public class MapCheatsTests
	{
		/// <summary>
		/// The player's campaign, started by its progression, with the map beside it; beforeMap
		/// gets the player before the map is added.
		/// </summary>
		internal static Campaign StartMap(GameApplication application, System.Action<GameObject> beforeMap = null)
		{
			var player = RewardFacadeTests.AddPlayer(application);
			player.AddComponent<Kernel>();
			player.AddComponent<EventManager>();
			DataTableTests.AddTable<NarrativeDataTable>(application, "[]");
			var campaign = player.AddComponent<Progression>().GetComponent<Campaign>();
			player.AddComponent<AudioManager>();
			beforeMap?.Invoke(player);
			player.AddComponent<Map>();
			return campaign;
		}

		const string Locations = @"[ { ""Id"": ""island"", ""Pois"": [] }, { ""Id"": ""harbour"", ""Pois"": [] } ]";

		[Fact]
		public void TheMapMovesToTheNextLocationAndBackButNotPastTheEnd()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<CampaignDataTable>(application, Locations);
				var campaign = StartMap(application);

				MapCheats.SwitchToLocation(table.Locations[0]);
				MapCheats.SwitchToNextLocation();
				Assert.Same(table.Locations[1], campaign.Redirection.Destination);

				MapCheats.SwitchToNextLocation();
				Assert.Same(table.Locations[1], campaign.Redirection.Destination);

				MapCheats.SwitchToPreviousLocation();
				Assert.Same(table.Locations[0], campaign.Redirection.Destination);
				Assert.Same(table.Locations[1], campaign.Redirection.PrevRedirection.Destination);
			});
		}

		/// <summary>
		/// Moved without a target early in a chapter, with only one narrative of the chapter
		/// completed, the map's camera centre moves halfway toward that narrative's POI.
		/// </summary>
		[Fact]
		public void WithOneNarrativeOfTheChapterCompletedTheCameraMovesTowardItsPoi()
		{
			GameRun.InWorld(application =>
			{
				DataTableTests.AddTable<CampaignDataTable>(application, Locations);
				CameraBrain brain = null;
				MapPoiManager pois = null;
				var campaign = StartMap(application, player =>
				{
					brain = player.AddComponent<CameraBrain>();
					player.AddComponent<InventoryManager>();
					pois = player.AddComponent<MapPoiManager>();
				});
				var progression = campaign.GetComponent<Progression>();
				progression.NarrativeUnlocked.AddRange(new[] { "ch1_01", "ch2_01", "ch2_02" });
				progression.NarrativeCompleted.AddRange(new[] { "ch1_01", "ch2_01" });
				var node = new GameObject(application.World, "PoiNode");
				application.World.Root.AddChild(node);
				node.Transform.Position = new Vector3(10, 0, 4);
				pois.CampaignPoiList.Items.Add(new Game.Components.CampaignMap.Locations.Poi("island",
					new CampaignDataTable.PoiData { Narrative = "ch2_01" }, node, null, null, null));

				campaign.GetComponent<Map>().TryMoveCameraToPOI();

				Assert.Equal(new Vector3(5, 0, 2), brain.State.WorldCentre);
			});
		}

		[Fact]
		public void TappingANavigationalMovesTheMapToTheNextOrPreviousLocation()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<CampaignDataTable>(application, Locations);
				var campaign = StartMap(application);
				MapCheats.SwitchToLocation(table.Locations[0]);
				var arrow = new GameObject(application.World, "Arrow");
				application.World.Root.AddChild(arrow);
				var navigational = arrow.AddComponent<Navigational>();
				int switches = 0;
				campaign.GetComponent<Map>().OnSwitchStarted += _ => switches++;

				navigational.NavigateTo = Map.Locations.Next;
				navigational.Tap();
				Assert.Same(table.Locations[1], campaign.Redirection.Destination);

				navigational.NavigateTo = Map.Locations.Previous;
				navigational.Tap();
				Assert.Same(table.Locations[0], campaign.Redirection.Destination);
				// The map switches once for each move.
				Assert.Equal(2, switches);
			});
		}
	}
}
