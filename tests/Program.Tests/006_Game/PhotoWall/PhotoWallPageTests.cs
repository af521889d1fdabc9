/*
 * Builds photo-wall pages and segment rewards from data tables and files written in the test. One
 * test unlocks only the bakery POI's narrative and checks which photos the island's page lists, in
 * what order, and the segment name template it uses. The other writes a reward pool file into a
 * temporary data path and reads it back through PhotoWallSegmentReward.
 */
using System.IO;
using System.Linq;
using Game;
using Game.Components;
using Game.DataTables;
using Game.PhotoWall;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The photo wall: a location's page holds, segment by segment, the photos whose POI's
	/// narrative the player has unlocked, then the bonus story, under its location's segment names;
	/// a segment's reward is its pool.
	/// </summary>
	[Collection("Start")]
	public class PhotoWallPageTests
	{
		[Fact]
		public void APhotoShowsOnItsPageOnceItsNarrativeIsUnlocked()
		{
			GameRun.InWorld(application =>
			{
				// The island lists only the harbour segment, and each of its two POIs has its own
				// narrative.
				var campaign = DataTableTests.AddTable<CampaignDataTable>(application, @"[
					{ ""Id"": ""island"", ""Type"": ""Island"", ""PhotoWallsData"": [ { ""SegmentId"": ""harbour"" } ], ""Pois"": [
						{ ""POI"": ""bakery"", ""Type"": ""Building"", ""Narrative"": ""bakery_intro"" },
						{ ""POI"": ""pier"", ""Type"": ""Transport"", ""Narrative"": ""pier_intro"" } ] } ]");
				// The square row also names bakery, but the island has no square segment.
				DataTableTests.AddTable<PhotoWallDataTable>(application, @"[
					{ ""SegmentId"": ""harbour"", ""POI"": ""bakery"" },
					{ ""SegmentId"": ""harbour"", ""POI"": ""pier"" },
					{ ""SegmentId"": ""square"", ""POI"": ""bakery"" } ]");
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<EventManager>();
				DataTableTests.AddTable<NarrativeDataTable>(application, "[]");
				// Only the bakery narrative is unlocked, so pier's narrative stays locked.
				player.AddComponent<Progression>().NarrativeUnlocked.Add("bakery_intro");

				var page = new PhotoWallPage(campaign.Locations[0]);
				var entries = page.Entries;

				// Two entries come out: index 0 is the bakery photo and index 1 is the bonus
				// story, with no entry for pier.
				Assert.Equal(new[] { 0, 1 }, entries.Select(entry => entry.Index));
				var photo = entries[0].Value.Left;
				Assert.Equal("bakery_intro", photo.NarrativeId);
				Assert.True(photo.Unlocked);
				Assert.IsType<ExclamationStory>(entries[1].Value.Left);
				// The page's segment names are those of its location.
				Assert.EndsWith(";island", page.SegmentNameTemplate);
			});
		}

		[Fact]
		public void ASegmentsRewardIsItsPoolTablesRowsAndNoneWithoutAPool()
		{
			GameRun.InWorld(application =>
			{
				// A fresh random folder under the temp path keeps this test's pool file apart from
				// any other data.
				string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(data);
				File.WriteAllText(Path.Combine(data, "PhotoWall.harbour.json"), @"[ { ""Id"": ""gold"", ""Amount"": 50 }, { ""Id"": ""life"", ""Amount"": 1 } ]");
				// Inserted at index 0, at the head of the data paths, so the folder's file is
				// found by its name.
				application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));

				// The name is passed without the .json extension.
				var reward = new PhotoWallSegmentReward("PhotoWall.harbour");
				// The folder is removed before RewardPoolData is read, so the rows checked below
				// must already have been loaded when the reward was created.
				Directory.Delete(data, true);

				Assert.Equal(new[] { "gold", "life" }, reward.RewardPoolData.Select(row => row.Id));
				Assert.Equal(50, reward.RewardPoolData[0].Amount);
				// An empty segment name gives no pool at all (null) rather than an empty list.
				Assert.Null(new PhotoWallSegmentReward("").RewardPoolData);
			});
		}
	}
}
