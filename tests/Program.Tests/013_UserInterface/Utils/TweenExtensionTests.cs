/*
 * Checks the task that Completion returns for a tween: killing the tween without completing it
 * leaves the task pending, while killing it with complete: true finishes the task and leaves X at
 * the tweened end value.
 */
using Ixtarex.Engine.UI.Animation;
using UserInterface.Utils;
using Xunit;

namespace Program.Tests.UserInterface
{
	public class TweenExtensionTests
	{
		public class Target
		{
			public float X;
		}

		public TweenExtensionTests()
		{
			Stubs.NativeStandIn.Map(typeof(Tween).Assembly);
		}

		[Fact]
		public void CompletionFinishesWhenTheTweenCompletesAndNotWhenItIsStopped()
		{
			var stopped = new Tween(new Target(), 100f, new TweenProperties(new { X = 10f }));
			var stoppedCompletion = stopped.Completion();
			stopped.Play();
			stopped.Kill();
			Assert.False(stoppedCompletion.IsCompleted);

			var target = new Target();
			var tween = new Tween(target, 100f, new TweenProperties(new { X = 10f }));
			var completion = tween.Completion();
			tween.Play();
			Assert.False(completion.IsCompleted);

			tween.Kill(complete: true);
			// Waits up to 5000 ms instead of reading IsCompleted at once.
			Assert.True(completion.Wait(5000));
			Assert.Equal(10f, target.X);
		}
	}
}
