using Game.Online;
using Game.Scripts.Events;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Newtonsoft.Json.Linq;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// G32: a collection event reads the tag it collects from its tunings; once a level starts, the
	/// tiles of that tag collected in a match count towards its score when the match is over.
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
				answer.SetParam("events", JObject.Parse(@"{ ""berries"": { ""Id"": ""berries"", ""Type"": ""CollectionSagaMapEvent"", ""Tag"": ""berries"",
					""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00"",
					""EventTunings"": { ""_tag_to_collect"": ""berry"" }, ""Milestones"": { ""1"": { ""_condition"": 5, ""_reward"": { ""GOLD"": 10 } } } } }"));
				sem.ReceiveEvents(answer);
				var berries = Assert.IsType<CollectionSagaMapEvent>(Assert.Single(sem.RunningEvents));
				EventManager.Instance.OnLevelStarted();
				var tiles = GameLogicTests.NewCluster(application, 3);
				tiles[0].GameObject.Tags.Add("berry");
				tiles[2].GameObject.Tags.Add("berry");

				tiles[1].OnPointerDown();
				GameLogicTests.RunCollections(tiles);

				Assert.Equal(2, berries.Scoring.Score);
			});
		}
	}
}
