/*
 * Tests for PathMovement. Setting a flyer up for movement gives its child "flyer_mover" the
 * flyer's scale but not its child "trail", and the finish callback runs once, on the first
 * "/TransitionOut" its AnimatorEvents sends. Without an animator, setup changes no scale and
 * nothing finishes.
 */
using Game.Animation.FlyerAnimator.Movement;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A flyer moved by its embedded animator's path: the "mover" children take the flyer's
	/// scale, and the movement finishes once, when the animator fires "/TransitionOut".
	/// </summary>
	public class PathMovementTests
	{
		public PathMovementTests()
		{
			// Each test builds GameObjects, so the engine assembly is mapped through
			// Stubs.NativeStandIn first.
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void MoversTakeTheFlyersScaleAndTheMovementFinishesOnceOnTransitionOut()
		{
			var flyer = new GameObject("flyer");
			var mover = new GameObject("flyer_mover");
			var trail = new GameObject("trail");
			flyer.AddChild(mover);
			flyer.AddChild(trail);
			// A scale of 2 differs from a child's own scale, so copying it shows.
			flyer.LocalScale = new Vector3(2f, 2f, 2f);
			var animator = flyer.AddComponent<AnimatorEvents>();
			int finished = 0;
			var movement = new PathMovement { GameObject = flyer, OnFinishMovement = () => finished++ };

			movement.SetupGameObjectForMovement();
			Assert.Equal(new Vector3(2f, 2f, 2f), mover.LocalScale);
			Assert.NotEqual(new Vector3(2f, 2f, 2f), trail.LocalScale);

			// An event other than "/TransitionOut" must not finish the movement.
			animator.Send("/Empty");
			Assert.Equal(0, finished);
			animator.Send("/TransitionOut");
			Assert.Equal(1, finished);
			// A repeated "/TransitionOut" leaves the count at 1.
			animator.Send("/TransitionOut");
			Assert.Equal(1, finished);
		}

		[Fact]
		public void WithoutAnAnimatorNothingIsScaledOrFinished()
		{
			var flyer = new GameObject("flyer");
			var mover = new GameObject("flyer_mover");
			flyer.AddChild(mover);
			flyer.LocalScale = new Vector3(2f, 2f, 2f);
			int finished = 0;

			// The flyer has no AnimatorEvents here.
			new PathMovement { GameObject = flyer, OnFinishMovement = () => finished++ }.SetupGameObjectForMovement();
			Assert.NotEqual(new Vector3(2f, 2f, 2f), mover.LocalScale);
			Assert.Equal(0, finished);
		}
	}
}
