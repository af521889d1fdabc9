using Game.Components;
using Game.Components.CampaignMap;
using Game.DataTables;
using Game.Scripts.Events;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G53 (cheats): the map cheats move the campaign map to the next location of the campaign
	/// table and back, and past its end nothing moves.
	/// </summary>
	[Collection("Start")]
	public class MapCheatsTests
	{
		[Fact]
		public void TheMapMovesToTheNextLocationAndBackButNotPastTheEnd()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<CampaignDataTable>(application, @"[ { ""Id"": ""island"", ""Pois"": [] }, { ""Id"": ""harbour"", ""Pois"": [] } ]");
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<Kernel>();
				player.AddComponent<EventManager>();
				DataTableTests.AddTable<NarrativeDataTable>(application, "[]");
				var campaign = player.AddComponent<Progression>().GetComponent<Campaign>();
				player.AddComponent<AudioManager>();
				player.AddComponent<Map>();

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
	}
}
