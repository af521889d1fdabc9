using Game.Components;
using Game.DataTables;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The end of a story at a POI: the campaign, started by the player's progression, sets
	/// the POI of a finished customization narrative to that customization; a POI it does not
	/// hold (an event location's) leaves the levels as they were.
	/// </summary>
	[Collection("Start")]
	public class POICustomizationTests
	{
		[Fact]
		public void AFinishedCustomizationSetsItsPoiAndAnEventPoiChangesNothing()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<CampaignDataTable>(application, @"[
					{ ""Id"": ""island"", ""Type"": ""Island"", ""Pois"": [
						{ ""POI"": ""bakery"", ""Type"": ""Building"", ""Narrative"": ""bakery_intro"",
						  ""Customization1"": ""elsa"", ""CustomizationNarrative1"": ""bakery_snow"" } ] },
					{ ""Id"": ""tle"", ""Type"": ""TLE"", ""EventID"": ""winter"", ""Pois"": [
						{ ""POI"": ""tower"", ""Type"": ""TLEPOI"", ""Narrative"": ""tower_intro"" } ] } ]");
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<EventManager>();
				DataTableTests.AddTable<NarrativeDataTable>(application, "[]");
				player.AddComponent<Progression>();
				var campaign = player.GetComponent<Campaign>();

				campaign.SetCustomizationOfPOI(table.POIsByNarrativeID["bakery_snow"]);
				Assert.Equal(1, campaign.Customizations["bakery"]);

				var levels = campaign.Customizations;
				campaign.SetCustomizationOfPOI(table.POIsByNarrativeID["tower_intro"]);
				Assert.Same(levels, campaign.Customizations);
				Assert.False(levels.ContainsKey("tower"));
			});
		}
	}
}
