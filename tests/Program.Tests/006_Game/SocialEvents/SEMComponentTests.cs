using Game.Online;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Newtonsoft.Json.Linq;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// G30: the events the server sends are built as the kind their Type names and kept by the
	/// social event manager; an answer with an error changes nothing.
	/// </summary>
	[Collection("Start")]
	public class SEMComponentTests
	{
		[Fact]
		public void ReceivedEventsAreBuiltAsTheirTypeAndKeptUnlessTheAnswerIsAnError()
		{
			GameRun.InWorld(application =>
			{
				var sem = RewardFacadeTests.AddPlayer(application).AddComponent<SEMComponent>();
				var events = JObject.Parse(@"{ ""spring"": { ""Id"": ""spring"", ""Type"": ""ProgressEvent"",
					""Tag"": ""flowers"", ""Version"": 3, ""EndTime"": ""2030-01-01T00:00:00+00:00"" } }");
				var failed = new NetworkMessage();
				failed.SetParam("error", "busy");
				failed.SetParam("events", events);
				var answer = new NetworkMessage();
				answer.SetParam("events", events);

				sem.ReceiveEvents(failed);
				Assert.Null(sem.GetEvent<ProgressEvent>());

				sem.ReceiveEvents(answer);
				var received = sem.GetEvent<ProgressEvent>();
				Assert.Equal(("spring", "ProgressEvent", "flowers", 3), (received.Id, received.EventType, received.Tag, received.Version));
				Assert.Equal(2030, received.EndTime.Year);
				Assert.False(received.IsExpired);
			});
		}
	}
}
