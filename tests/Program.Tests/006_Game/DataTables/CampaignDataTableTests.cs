using System.Linq;
using Game.DataTables;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The campaign table: its locations and POIs by id, and every narrative of a POI,
	/// its own and its customizations', leading back to the POI with the character and price of
	/// that narrative.
	/// </summary>
	[Collection("Start")]
	public class CampaignDataTableTests
	{
		const string Rows = @"[
			{ ""Id"": ""island"", ""Type"": ""Island"", ""Pois"": [
				{ ""POI"": ""bakery"", ""Type"": ""Building"", ""MainCharacter"": ""anna"", ""Narrative"": ""bakery_intro"",
				  ""Customization1"": ""elsa"", ""CustomizationPrice1"": ""300"", ""CustomizationNarrative1"": ""bakery_snow"" },
				{ ""POI"": ""pier"", ""Type"": ""Transport"", ""Narrative"": ""pier_intro"" } ] },
			{ ""Id"": ""tle"", ""Type"": ""TLE"", ""Pois"": [
				{ ""POI"": ""tower"", ""Type"": ""TLEPOI"", ""Narrative"": ""tower_intro"" } ] }
		]";

		[Fact]
		public void EachNarrativeLeadsToItsPoiWithTheCharacterAndPriceOfThatNarrative()
		{
			GameRun.InWorld(application =>
			{
				var campaign = DataTableTests.AddTable<CampaignDataTable>(application, Rows);

				Assert.Equal(new[] { "island", "tle" }, campaign.Locations.Select(location => location.Id));
				Assert.Equal(CampaignDataTable.PoiType.TLEPOI, campaign.POIs["tower"].Type);

				var main = campaign.POIsByNarrativeID["bakery_intro"];
				Assert.True(main.IsMain);
				Assert.Equal("anna", main.CharacterID);
				Assert.Null(main.CustomizationPrice);

				var snow = campaign.POIsByNarrativeID["bakery_snow"];
				Assert.False(snow.IsMain);
				Assert.Same(campaign.POIs["bakery"], snow.POI);
				Assert.Equal("elsa", snow.CharacterID);
				Assert.Equal("300", snow.CustomizationPrice);

				// Customizations without a narrative are not indexed.
				Assert.Equal(4, campaign.POIsByNarrativeID.Count);
			});
		}
	}
}
