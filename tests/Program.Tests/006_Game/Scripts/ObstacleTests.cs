using Game.Scripts.Beaver;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// G09: an obstacle told to go plays its destroy clip; when that clip ends the caller hears it
	/// and the obstacle's object is gone.
	/// </summary>
	public class ObstacleTests
	{
		class Animator : EmbeddedAnimatorComponent
		{
			public void EndClip()
			{
				RaiseAnimatorEvent(new AnimatorEventArgs(AnimatorEventArgs.ClipEnd, 0f));
			}
		}

		public ObstacleTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void TheEndOfTheDestroyClipCallsBackAndDestroysTheObject()
		{
			var stump = new GameObject("Stump") { Enabled = false };
			var animator = stump.AddComponent<Animator>();
			var obstacle = stump.AddComponent<Obstacle>();
			obstacle.Animator = animator;
			stump.Enabled = true;
			var called = 0;

			obstacle.Destroy(() => called++);
			Assert.True(animator.IsPlayingClip("destroy"));
			Assert.False(stump.Destroyed);

			animator.EndClip();
			Assert.Equal(1, called);
			Assert.True(stump.Destroyed);
		}
	}
}
