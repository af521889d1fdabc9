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
		[Fact]
		public void TheEndOfTheDestroyClipCallsBackAndDestroysTheObject()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var stump = new GameObject("Stump") { Enabled = false };
			var obstacle = stump.AddComponent<Obstacle>();
			var animator = stump.AddComponent<AnimatorEvents>();
			obstacle.Animator = animator;
			stump.Enabled = true;
			var called = 0;

			obstacle.Destroy(() => called++);
			Assert.True(animator.IsPlayingClip("destroy"));
			Assert.False(stump.Destroyed);

			animator.Send(AnimatorEventArgs.ClipEnd);
			Assert.Equal(1, called);
			Assert.True(stump.Destroyed);
		}
	}
}
