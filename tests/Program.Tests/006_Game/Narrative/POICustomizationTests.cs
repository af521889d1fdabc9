using Game.Components;
using Game.DataTables;
using Game.Rewards;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The end of a story at a POI: the campaign, started by the player's progression, sets
	/// the POI of a finished customization narrative to that customization; a POI it does not
	/// hold (an event location's) leaves the levels as they were. A character unlocked unlocks the
	/// POI of the customization it names.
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

		[Fact]
		public void ACharacterUnlocksTheCustomizationPoiItNamesNotItsLocationsFirst()
		{
			GameRun.InWorld(application =>
			{
				DataTableTests.AddTable<CharacterDataTable>(application, @"[
					{ ""Id"": ""elsa"", ""CustomizationID"": ""2"" } ]");
				DataTableTests.AddTable<CampaignDataTable>(application, @"[
					{ ""Id"": ""island"", ""Type"": ""Island"", ""Pois"": [
						{ ""POI"": ""1"", ""Type"": ""Building"" }, { ""POI"": ""2"", ""Type"": ""Building"" } ] } ]");
				DataTableTests.AddTable<NarrativeDataTable>(application, "[]");
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<EventManager>();
				player.AddComponent<Progression>();
				player.AddComponent<Economy>();
				player.AddComponent<CharacterRewardManager>();
				player.AddComponent<RewardFacade>();
				var campaign = player.GetComponent<Campaign>();

				IReward reward = new CharacterReward { CharacterId = "elsa" };
				reward.Receive(1);

				Assert.Equal("2", Assert.Single(campaign.NarrativeUnlockedPOIs).POI);
			});
		}
	}
}
