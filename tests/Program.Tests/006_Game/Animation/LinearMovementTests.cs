/*
 * Checks that a straight-line movement leaves a flyer over its end point in world space, even
 * though the flyer's parent layer is offset by 10 on X. Setting the movement up puts a coroutine
 * on the flyer. The test then steps that coroutine frame by frame at a fixed delta time until the
 * finish callback fires.
 */
using Game.Animation.FlyerAnimator.Movement;
using Game.Flyer;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A flyer moved along a straight path lands over its end point in the world, wherever its
	/// parent stands.
	/// </summary>
	public class LinearMovementTests
	{
		public LinearMovementTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void AFlyerUnderAMovedParentEndsOverItsEndPoint()
		{
			var layer = new GameObject("FlyerLayer");
			layer.WorldPosition = new Vector3(10f, 0f, 0f);
			var flyer = new GameObject("flyer") { Template = new TObject("flyer") };
			layer.AddChild(flyer);
			flyer.LocalPosition = new Vector3(0f, 0f, 0f);
			int finished = 0;
			var movement = new LinearMovement
			{
				GameObject = flyer,
				EndWorldPosition = new FlyerPosition(new Vector3(20f, 0f, 5f)),
				Duration = 1f,
				OnFinishMovement = () => finished++
			};

			// The frame time is shared, so its old value is saved here and put back in the finally
			// block, whatever the loop does.
			Time frame = Time.DeltaTime;
			try
			{
				Time.DeltaTime = 0.1f;
				movement.SetupGameObjectForMovement();
				var coroutine = flyer.GetComponent<Coroutine>();
				coroutine.OnStart();
				// At 0.1 per frame, the one-second move needs about ten updates. The 100 cap ends
				// the loop if the callback never fires, and the finished check stops it at the
				// first finish.
				for (int update = 0; update < 100 && finished == 0; update++)
					coroutine.OnUpdate();
			}
			finally
			{
				Time.DeltaTime = frame;
			}

			Assert.Equal(1, finished);
			// A world X of 20 means the parent's offset of 10 was taken into account. The last
			// argument compares to one decimal place.
			Assert.Equal(20f, flyer.WorldPosition.X, 1);
			Assert.Equal(5f, flyer.WorldPosition.Z, 1);
		}
	}
}
