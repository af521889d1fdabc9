using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Animation.Plugin;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// Tweens move a target's members from their values to the given ones over time, eased, and end
	/// once; a cancellation stops them, or completes them at the end values.
	/// </summary>
	public class TweenTests
	{
		public TweenTests()
		{
			// The tweens' ticker runs on a UI timer, which the flash engine steps.
			Stubs.NativeStandIn.Map(typeof(Tween).Assembly);
		}

		public class Target
		{
			public float X;
			public int Count { get; set; }
		}

		[Fact]
		public void TweenRunsOverFramesToItsEndValuesAndCompletesOnce()
		{
			var target = new Target { X = 0, Count = 100 };
			var tween = new Tween(target, 0.1f, new TweenProperties(new { X = 10f, Count = 0 }));
			int completed = 0;
			tween.Complete += sender => completed++;
			var seen = new List<float>();

			tween.Play();
			var watch = Stopwatch.StartNew();
			while (completed == 0 && watch.ElapsedMilliseconds < 5000)
			{
				tween.Update();
				seen.Add(target.X);
				Thread.Sleep(5);
			}
			tween.Update();

			Assert.Equal(1, completed);
			Assert.Equal(10f, target.X);
			Assert.Equal(0, target.Count);
			Assert.Contains(seen, x => x > 0 && x < 10);
			for (int i = 1; i < seen.Count; i++)
				Assert.True(seen[i] >= seen[i - 1]);
		}

		/// <summary>
		/// A paused tween goes on from where it was when it resumes, not from where the time
		/// spent paused would have taken it.
		/// </summary>
		[Fact]
		public void APausedTweenGoesOnFromWhereItWas()
		{
			var target = new Target();
			var tween = new Tween(target, 2f, new TweenProperties(new { X = 10f }));
			var before = TimerUtils.Time;
			tween.Play();
			tween.Paused = true;
			var pausedFrom = TimerUtils.Time;
			Thread.Sleep(600);
			var pausedTo = TimerUtils.Time;
			tween.Paused = false;
			tween.Update();

			// It ran at most the time that passed less the 600 ms it was paused for, at 5 a second
			// (however slow the machine), where the time paused would have taken it to 3 or more.
			var played = TimerUtils.Time - before - (pausedTo - pausedFrom);
			Assert.InRange(target.X, 0f, 5f * played + 0.001f);
		}

		[Fact]
		public void ATweenPlayedTwiceIsDetachedByOneStop()
		{
			var target = new Target();
			var tween = new Tween(target, 100f, new TweenProperties(new { X = 10f }));
			tween.Play();
			tween.Play();
			tween.Stop();

			SharedClock.Run(3);

			Assert.Equal(0f, target.X);
		}

		[Fact]
		public void ProgressIsEasedAndReversible()
		{
			var target = new Target();
			var tween = new Tween(target, 100f, new TweenProperties(new { X = 10f }, 0f, Quadratic.EaseIn));
			tween.Play();

			tween.ProgressRatio = 0.5f;
			Assert.Equal(2.5f, target.X, 3);

			tween.Reversed = true;
			tween.ProgressRatio = 0.25f;
			Assert.Equal(Quadratic.EaseIn(0.75, 0, 10, 1), target.X, 3);
		}

		[Fact]
		public void KillStopsWhereItIsOrCompletesAtTheEnd()
		{
			var stopped = new Target();
			var kept = new Tween(stopped, 100f, new TweenProperties(new { X = 10f }));
			bool keptCompleted = false;
			kept.Complete += sender => keptCompleted = true;
			kept.Play();
			kept.ProgressRatio = 0.3f;
			kept.Kill();
			Assert.Equal(3f, stopped.X, 3);
			Assert.False(keptCompleted);

			var finished = new Target();
			var token = new TweenCancellationToken();
			var first = new Tween(finished, 100f, new TweenProperties(new { X = 10f }), cancellationToken: token);
			var second = new Tween(finished, 100f, new TweenProperties(new { Count = 7 }), cancellationToken: token);
			int completions = 0;
			first.Complete += sender => completions++;
			second.Complete += sender => completions++;
			first.Play();
			second.Play();
			// One kill through a shared token ends every tween that holds it.
			first.Kill(complete: true);
			first.Kill(complete: true);
			Assert.True(token.HasBeenInvoked);
			Assert.Equal(10f, finished.X);
			Assert.Equal(7, finished.Count);
			Assert.Equal(2, completions);
		}

		public class Fader
		{
			public bool visible { get; set; }
			public float alpha { get; set; }
			public float X { get; set; }
		}

		/// <summary>
		/// Handles the key doubleX: the target's X moves at twice the tweened number.
		/// </summary>
		public class DoubleXPlugin : TweenPlugin
		{
			public DoubleXPlugin()
			{
				propertyName = "doubleX";
			}

			public override void SetFromTo(object target, Tween tween, object specifiedFrom, object specifiedTo, out object from, out object to)
			{
				from = 0.0;
				to = specifiedTo;
			}

			public override void SetValue(object target, Tween tween, object from, object to, double ratio, double linearRatio)
			{
				((Fader)target).X = (float)(2 * System.Convert.ToDouble(to) * ratio);
			}
		}

		[Fact]
		public void ActivatedPluginsHandleTheirKeys()
		{
			AutoAlphaPlugin.Activate();
			TweenPlugin.Activate(typeof(DoubleXPlugin));
			var fader = new Fader { alpha = 1f, visible = false };

			var tween = new Tween(fader, 100f, new TweenProperties(new { autoAlpha = 0.0, doubleX = 5.0 }));
			tween.Play();
			tween.ProgressRatio = 0.25f;

			Assert.True(fader.visible);
			Assert.Equal(0.75f, fader.alpha, 4);
			Assert.Equal(2.5f, fader.X, 4);
		}

		[Fact]
		public void DelayHoldsTheStartValuesAndASequenceChainsItsMembers()
		{
			var target = new Target { X = 1 };
			var delayed = new Tween(target, 0.01f, new TweenProperties(new { X = 5f }, 100f));
			delayed.Play();
			delayed.Update();
			Assert.Equal(1f, target.X);

			var a = new Tween(target, 2f, new TweenProperties(new { X = 5f }));
			var b = new Tween(target, 3f, new TweenProperties(new { Count = 9 }));
			var sequence = new TweenSequence(new[] { a, b });
			bool sequenceCompleted = false;
			sequence.OnComplete = param => sequenceCompleted = true;
			sequence.Play();
			Assert.Equal(5f, sequence.Duration, 3);

			sequence.Kill(complete: true);
			Assert.True(sequenceCompleted);
			Assert.Equal(5f, target.X);
			Assert.Equal(9, target.Count);
		}

		[Fact]
		public void ValuesSetByNameAreTweenedWithTheNamedEaseAndRemovedByTarget()
		{
			var box = new DisplayObjectContainer { X = 0, Y = 0 };
			var properties = new TweenProperties().Set("y", 10f).Set("x", 4f).PropertyToTween("y", "ease-in-quad");
			var tween = new Tween(box, 100f, properties);
			tween.Play();
			tween.ProgressRatio = 0.5f;
			// Only y is tweened, on the quadratic curve.
			Assert.Equal(2.5f, box.Y, 3);
			Assert.Equal(0f, box.X);

			// A display object's tweener plays its own; removing the object's tweens stops them where
			// they are.
			var added = box.Tweener.AddTween(new TweenProperties { x = 8f, duration = 0.2f });
			Thread.Sleep(50);
			added.Update();
			float reached = box.X;
			Assert.InRange(reached, 0.01f, 7.99f);
			Tween.RemoveTweens(box);
			Thread.Sleep(200);
			added.Update();
			Assert.Equal(reached, box.X);
		}

		[Fact]
		public void MembersAddedAtAPositionStartThenAndRunEndsWithTheSequence()
		{
			var target = new Target();
			bool called = false;
			var sequence = new TweenSequence()
				.Add(new Tween(target, 2f, new TweenProperties(new { X = 5f })), 0)
				.Add(new Tween(target, 3f, new TweenProperties(new { Count = 9 })), 1)
				.AddCallback(() => called = true, 0.5f);
			bool aborted = false, canceled = false;
			int completions = 0;
			sequence.OnAborted += complete => aborted = complete;
			sequence.OnCanceled += (sender, e) => canceled = true;
			sequence.OnCompleted += param => completions++;
			var run = sequence.Run();
			// The second member starts at 1, so the sequence ends at 4, not after 2 + 3.
			Assert.Equal(4f, sequence.Duration, 3);
			Assert.False(run.IsCompleted);
			Assert.True(sequence.IsActive);

			sequence.Kill(complete: true);
			Assert.True(run.Result);
			Assert.False(sequence.IsActive);
			Assert.True(aborted && canceled);
			Assert.Equal(1, completions);
			Assert.True(called);
			Assert.Equal(9, target.Count);
		}
	}
}
