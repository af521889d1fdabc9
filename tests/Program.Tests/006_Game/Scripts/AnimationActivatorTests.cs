using System.Collections.Generic;
using Game.Scripts;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A board object's animation activator plays the clip its activation table names for an
	/// event, once, and goes back to its idle clip when that clip ends.
	/// </summary>
	public class AnimationActivatorTests
	{
		public AnimationActivatorTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void AnEventPlaysItsClipOnceThenTheIdleClipComesBack()
		{
			var tile = new GameObject("Tile");
			tile.SetActive(false);
			var animator = tile.AddComponent<AnimatorEvents>();
			var activator = tile.AddComponent<AnimationActivator>();
			activator.ActivationTable = new Dictionary<string, string> { { "hit", "tile_hit" } };
			activator.IdleClipName = "tile_idle";
			activator.IdleLoop = true;
			activator.PlayIdleClipOnStart = true;
			activator.PlayIdleClipOnClipEnd = true;
			int clipEnds = 0;
			activator.OnClipEnd += () => clipEnds++;
			// the object is shown once set up, which starts its components
			tile.SetActive(true);
			Assert.True(animator.IsPlayingClip("tile_idle"));

			activator.TriggerEvent("unknown");
			Assert.True(animator.IsPlayingClip("tile_idle"));

			activator.TriggerEvent("hit", 0.25f);
			Assert.True(animator.IsPlayingClip("tile_hit"));
			Assert.False(animator.Loop);
			Assert.Equal(0.25f, animator.ElapsedTime);

			animator.Send(AnimatorEventArgs.ClipEnd);
			Assert.Equal(1, clipEnds);
			Assert.True(animator.IsPlayingClip("tile_idle"));
			Assert.True(animator.Loop);
		}
	}
}
