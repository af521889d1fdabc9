using Game.Scripts;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A delayed action (a board effect put off by a delay) runs once when its delay has run out
	/// over the frames, or at its destruction when asked to and not yet run.
	/// </summary>
	public class DelayedActionTests
	{
		public DelayedActionTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void TheActionRunsOnceAfterItsDelayOrWhenDestroyedFirst()
		{
			Time frame = Time.DeltaTime;
			try
			{
				Time.DeltaTime = 0.3f;
				int runs = 0;
				var delayed = new GameObject("Effect").AddComponent<DelayedAction>();
				delayed.Init(0.5f, () => runs++);
				delayed.OnUpdate();
				Assert.Equal(0, runs);
				delayed.OnUpdate();
				delayed.OnUpdate();
				Assert.Equal(1, runs);

				int onDestroy = 0;
				var early = new GameObject("Effect").AddComponent<DelayedAction>();
				early.Init(5f, () => onDestroy++, true);
				early.OnUpdate();
				early.Destroy();
				Assert.Equal(1, onDestroy);
			}
			finally
			{
				Time.DeltaTime = frame;
			}
		}
	}
}
