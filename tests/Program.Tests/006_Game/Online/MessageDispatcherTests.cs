using Game.Online;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// G40: the messages the game server sends, handed to their handlers a few each frame.
	/// </summary>
	public class MessageDispatcherTests
	{
		[Fact]
		public void FiveMessagesAreHandledAFrameAndAnAnswerNobodyAwaitsHoldsTheQueue()
		{
			GameRun.InWorld(application =>
			{
				var online = new GameObject(application.World, "Online");
				application.World.Root.AddChild(online);
				var dispatcher = online.AddComponent<MessageDispatcherComponent>();
				dispatcher.OnPostStart();

				for (int i = 0; i < 7; i++)
					dispatcher.IncommingMessages.Enqueue(new NetworkMessage());
				dispatcher.OnUpdate();
				Assert.Equal(2, dispatcher.IncommingMessages.Count);
				dispatcher.OnUpdate();
				Assert.Empty(dispatcher.IncommingMessages);

				var unawaited = new NetworkMessage(5u);
				dispatcher.IncommingMessages.Enqueue(unawaited);
				dispatcher.IncommingMessages.Enqueue(new NetworkMessage());
				dispatcher.OnUpdate();
				Assert.Equal(2, dispatcher.IncommingMessages.Count);
				Assert.Same(unawaited, dispatcher.IncommingMessages.Peek());
			});
		}
	}
}
