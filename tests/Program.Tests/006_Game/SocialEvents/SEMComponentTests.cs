using System;
using System.Collections.Generic;
using Game.Online;
using Game.Scripts.Events;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// The events the server sends are built as the kind their Type names and kept by the
	/// social event manager; an answer with an error changes nothing, a later list reloads the
	/// events whose times changed and drops those it no longer holds; the kept events are read
	/// back from the save.
	/// </summary>
	[Collection("Start")]
	public class SEMComponentTests
	{
		/// <summary>
		/// The SEM on a player whose event manager tells the events' scorings of finished levels
		/// and whose tracking is told of the events that end.
		/// </summary>
		internal static SEMComponent AddSem(GameApplication application)
		{
			var player = RewardFacadeTests.AddPlayer(application);
			player.AddComponent<EventManager>();
			player.AddComponent<Game.Tracking.GameTrackingComponent>();
			return player.AddComponent<SEMComponent>();
		}

		[Fact]
		public void AnEventReceivedWithinItsTimesRunsAndItsScoringCountsTheLevelsWon()
		{
			GameRun.InWorld(application =>
			{
				var sem = AddSem(application);
				var answer = new NetworkMessage();
				answer.SetParam("events", JObject.Parse(@"{ ""spring"": { ""Id"": ""spring"", ""Type"": ""ProgressEvent"", ""Tag"": ""flowers"",
					""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00"" } }"));

				sem.ReceiveEvents(answer);
				var spring = Assert.IsType<ProgressEvent>(Assert.Single(sem.RunningEvents));
				Assert.Equal(2020, spring.StartTime.Year);
				Assert.Same(spring.Rewarding, spring.EventRewarding);

				// The highest milestone sets a scoring's maximum; this event has none, and the score is capped at it.
				spring.Scoring.MaxScore = 5;
				var levels = application.World.Root.GetComponentInChildren<EventManager>();
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = false });
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				Assert.Equal(2, spring.Scoring.Score);

				// The SEM stops (its data is kept, the event with no Version) and starts again: the
				// event is read back from the save as its type, with its score.
				var player = sem.GameObject;
				player.RemoveComponent(sem);
				var read = Assert.IsType<ProgressEvent>(Assert.Single(player.AddComponent<SEMComponent>().SaveData.OfflineEvents).Value);
				Assert.Equal(("spring", "flowers", 2030, (int?)null), (read.Id, read.Tag, read.EndTime.Year, read.Version));
				Assert.Equal(2, read.Scoring.Score);
			});
		}

		[Fact]
		public void AnEventDroppedByALaterListStopsAndNoLongerCountsTheLevelsWon()
		{
			GameRun.InWorld(application =>
			{
				// The clock the SEM's cleanup reads: the time manager on the game root (not connected).
				var root = new GameObject(application.World, "GameRoot") { Enabled = false };
				root.Tags.Add("GameRoot");
				application.World.Root.AddChild(root);
				root.AddComponent<EasyOnlineComponent>();
				root.AddComponent<Game.Components.TimeManager>();
				var sem = AddSem(application);
				NetworkMessage List(string events)
				{
					var answer = new NetworkMessage();
					answer.SetParam("events", JObject.Parse(events));
					return answer;
				}
				sem.ReceiveEvents(List(@"{ ""spring"": { ""Id"": ""spring"", ""Type"": ""ProgressEvent"", ""Tag"": ""flowers"",
					""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00"" } }"));
				var spring = Assert.IsType<ProgressEvent>(Assert.Single(sem.RunningEvents));
				spring.Scoring.MaxScore = 5;
				var levels = application.World.Root.GetComponentInChildren<EventManager>();
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });

				sem.ReceiveEvents(List("{}"));
				levels.OnLevelFinished?.Invoke(levels, new LevelFinishedEventArgs { Success = true });
				Assert.Equal(1, spring.Scoring.Score);
				Assert.Equal(SocialEventState.Completed, spring.State);

				// Applying the events received again does not bring the dropped one back.
				sem.ApplyAndCleanupEvents();
				Assert.Empty(sem.SaveData.OfflineEvents);
				levels.OnLevelFinished?.Invoke(levels, new LevelFinishedEventArgs { Success = true });
				Assert.Equal(1, spring.Scoring.Score);
			});
		}

		[Fact]
		public void ReceivedEventsAreBuiltAsTheirTypeAndKeptUnlessTheAnswerIsAnError()
		{
			GameRun.InWorld(application =>
			{
				var sem = AddSem(application);
				var events = JObject.Parse(@"{ ""spring"": { ""Id"": ""spring"", ""Type"": ""ProgressEvent"",
					""Tag"": ""flowers"", ""Version"": 3, ""EndTime"": ""2030-01-01T00:00:00+00:00"" } }");
				var failed = new NetworkMessage();
				failed.SetParam("error", "busy");
				failed.SetParam("events", events);
				var answer = new NetworkMessage();
				answer.SetParam("events", events);

				sem.ReceiveEvents(failed);
				Assert.Empty(sem.SaveData.OfflineEvents);

				sem.ReceiveEvents(answer);
				var received = Assert.IsType<ProgressEvent>(Assert.Single(sem.SaveData.OfflineEvents).Value);
				Assert.Equal(("spring", "ProgressEvent", "flowers", 3), (received.Id, received.EventType, received.Tag, received.Version));
				Assert.Equal(2030, received.EndTime.Year);
				Assert.False(received.IsExpired);
			});
		}

		/// <summary>
		/// An event of a type no class is made for is left out of the list, which
		/// keeps the others; a collection event is made as its type.
		/// </summary>
		[Fact]
		public void AnEventOfATypeNoClassIsMadeForIsLeftOutAndACollectionEventIsKept()
		{
			GameRun.InWorld(application =>
			{
				var sem = AddSem(application);
				var answer = new NetworkMessage();
				answer.SetParam("events", JObject.Parse(@"{
					""quiz"": { ""Id"": ""quiz"", ""Type"": ""QuizEvent"", ""Tag"": ""quiz"", ""EndTime"": ""2030-01-01T00:00:00+00:00"" },
					""shells"": { ""Id"": ""shells"", ""Type"": ""CollectionEvent"", ""Tag"": ""shells"", ""EndTime"": ""2030-01-01T00:00:00+00:00"" } }"));

				sem.ReceiveEvents(answer);
				Assert.Equal("shells", Assert.IsType<CollectionEvent>(Assert.Single(sem.SaveData.OfflineEvents).Value).Id);
			});
		}

		[Fact]
		public void ALaterListReloadsAnEventWhoseTimesChangedAndDropsTheEventsItLacks()
		{
			GameRun.InWorld(application =>
			{
				var sem = AddSem(application);
				var reloaded = new List<SocialEvent>();
				sem.ReloadSocialEvent.Subscribe(reloaded.Add);
				NetworkMessage List(string events)
				{
					var answer = new NetworkMessage();
					answer.SetParam("events", JObject.Parse(events));
					return answer;
				}
				const string spring = @"""spring"": { ""Id"": ""spring"", ""Type"": ""ProgressEvent"", ""Tag"": ""flowers"", ""EndTime"": ""2030-01-01T00:00:00+00:00"" }";

				sem.ReceiveEvents(List("{" + spring + "}"));
				var kept = sem.SaveData.OfflineEvents["spring"];
				sem.ReceiveEvents(List("{" + spring + "}"));
				Assert.Empty(reloaded);

				sem.ReceiveEvents(List("{" + spring.Replace("2030", "2031") + "}"));
				Assert.Same(kept, Assert.Single(reloaded));
				Assert.Same(kept, sem.SaveData.OfflineEvents["spring"]);

				sem.ReceiveEvents(List("{}"));
				Assert.Empty(sem.SaveData.OfflineEvents);
			});
		}
	}
}
