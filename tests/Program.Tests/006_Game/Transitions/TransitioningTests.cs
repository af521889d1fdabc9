using System.Collections.Generic;
using System.Threading;
using Game.Transitions;
using Game.Utils;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Transitions
{
	/// <summary>
	/// A transitioning eases its value from the from-provider's value to the to-provider's over its
	/// duration, reading both on every update, and completes its task once the duration is over.
	/// </summary>
	public class TransitioningTests
	{
		[Fact]
		public void EasesFromStartToAMovingEndAndCompletesWhenTheDurationIsOver()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			Ramp.Target = 10f;
			var ramp = new GameObject("Ramp").AddComponent<Ramp>();
			int completed = 0;
			ramp.OnCompleted += delegate { completed++; };

			ramp.OnStart();
			ramp.OnUpdate();
			Assert.False(ramp.CompletionTask.IsCompleted);

			Ramp.Target = 20f;
			Thread.Sleep(300);
			ramp.OnUpdate();

			Assert.Equal(0f, ramp.Values[0]);
			Assert.Equal(20f, ramp.Values[ramp.Values.Count - 1]);
			Assert.True(ramp.CompletionTask.IsCompleted);
			Assert.Equal(1, completed);
		}

		class Ramp : Transitioning<float>
		{
			public static float Target;
			public readonly List<float> Values = new List<float>();

			Ramp()
				: base(() => 0f, () => Target, 0.2f, EaseHelper.BaseFunction.Linear, EaseHelper.Direction.InOut)
			{
			}

			protected override float Interpolate(float fromValue, float toValue, float ratio) => fromValue + (toValue - fromValue) * ratio;

			protected override void UpdateValue(float currentValue) => Values.Add(currentValue);
		}
	}
}
