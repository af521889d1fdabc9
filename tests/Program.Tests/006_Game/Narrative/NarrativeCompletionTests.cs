/*
 * Builds a campaign table with one island of two POIs, each naming a narrative, and a narrative
 * table where bakery_intro is locked and its step open_pier names pier through DisablePoiID.
 * Reporting open_pier as completed through the event manager must leave pier as the campaign's
 * only narrative-unlocked POI, while the table still sorts its narratives into locked and unlocked
 * by the rows' Locked flag.
 */
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Scripts.Events;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The narrative table's rows are narratives, each locked or not, with their steps; a
	/// finished step frees the POI it names, which the campaign then holds as unlocked.
	/// </summary>
	[Collection("Start")]
	public class NarrativeCompletionTests
	{
		[Fact]
		public void AFinishedStepUnlocksThePoiItFrees()
		{
			GameRun.InWorld(application =>
			{
				DataTableTests.AddTable<CampaignDataTable>(application, @"[
					{ ""Id"": ""island"", ""Type"": ""Island"", ""Pois"": [
						{ ""POI"": ""bakery"", ""Type"": ""Building"", ""Narrative"": ""bakery_intro"" },
						{ ""POI"": ""pier"", ""Type"": ""Transport"", ""Narrative"": ""pier_intro"" } ] } ]");
				var narratives = DataTableTests.AddTable<NarrativeDataTable>(application, @"[
					{ ""Id"": ""bakery_intro"", ""Locked"": true, ""Steps"": [
						{ ""Id"": ""bake"", ""Type"": ""Action"", ""SuccessNextStep"": ""open_pier"" },
						{ ""Id"": ""open_pier"", ""Type"": ""LevelReady"", ""DisablePoiID"": ""pier"" } ] },
					{ ""Id"": ""pier_intro"" } ]");
				var player = RewardFacadeTests.AddPlayer(application);
				var events = player.AddComponent<EventManager>();
				player.AddComponent<Progression>();
				var campaign = player.GetComponent<Campaign>();

				// The step's Id is passed, not the narrative's; pier is reached only through that
				// step's DisablePoiID.
				events.OnNarrativeCompleted("open_pier");

				Assert.Equal("pier", Assert.Single(campaign.NarrativeUnlockedPOIs).POI);
				// bakery_intro sets Locked to true; pier_intro leaves it out, which the assertion
				// below shows counts as unlocked.
				Assert.Equal(new[] { "bakery_intro" }, narratives.Locked);
				Assert.Equal(new[] { "pier_intro" }, narratives.Unlocked);
				Assert.Equal(NarrativeStepType.LevelReady, narratives.GetNarrativeStep("open_pier").Type);
			});
		}
	}
}
