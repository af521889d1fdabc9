/*
 * Tests how a Condition clamps and latches its progress, using a small subclass that sets progress
 * directly. It then checks how a ConditionHandler combines the conditions on its object's children
 * under the All and Any modes.
 */
using System.Collections.Generic;
using Game.Scripts.Conditions;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A level goal counts its progress toward the target, within 0 and the target, and once
	/// reached it stays reached (the rules every condition of a level rests on).
	/// </summary>
	public class ConditionTests
	{
		class Goal : Condition
		{
			public void Count(int progress)
			{
				Progress = progress;
			}
		}

		public ConditionTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void ProgressStaysWithinTheTargetAndTheGoalLatchesOnceReached()
		{
			var goal = new GameObject("Goal").AddComponent<Goal>();
			goal.TargetAmount = 3;
			var changes = new List<bool>();
			goal.ConditionChanged += () => changes.Add(goal.Fulfilled);

			// Each count raises ConditionChanged, even when clamped: -2 becomes 0, and the goal is
			// still unfulfilled.
			goal.Count(-2);
			Assert.Equal(0, goal.Progress);
			goal.Count(2);
			Assert.Equal(2, goal.Progress);
			Assert.False(goal.Fulfilled);

			// 5 is clamped to the target 3, which fulfils the goal, so the changes seen are false,
			// false, true.
			goal.Count(5);
			Assert.Equal(3, goal.Progress);
			Assert.True(goal.Fulfilled);
			Assert.Equal(new[] { false, false, true }, changes);

			// Dropping to 1 keeps the goal fulfilled and raises no change, so the count stays at
			// 3.
			goal.Count(1);
			Assert.Equal(1, goal.Progress);
			Assert.True(goal.Fulfilled);
			Assert.Equal(3, changes.Count);
		}

		[Fact]
		public void AllGoalsMustBeReachedAnyOneSufficesAndALaterUnreachedGoalFailsAllAgain()
		{
			var level = new GameObject("Victory");
			Goal AddGoal()
			{
				var goal = new GameObject("Goal");
				level.AddChild(goal);
				return goal.AddComponent<Goal>();
			}
			var firstGoal = AddGoal();
			var secondGoal = AddGoal();
			firstGoal.TargetAmount = secondGoal.TargetAmount = 1;
			var all = level.AddComponent<ConditionHandler>();
			all.MatchCondition = ConditionHandler.MatchConditionType.All;
			var events = new List<string>();
			all.ConditionFulfilled += () => events.Add("fulfilled");
			all.ConditionFailed += () => events.Add("failed");

			firstGoal.Count(1);
			Assert.False(all.Fulfilled);
			// Switching the mode changes Fulfilled with no new count.
			all.MatchCondition = ConditionHandler.MatchConditionType.Any;
			Assert.True(all.Fulfilled);
			all.MatchCondition = ConditionHandler.MatchConditionType.All;
			secondGoal.Count(1);
			Assert.True(all.Fulfilled);

			// A third, unreached goal joins after the handler was fulfilled. The check finds it,
			// so the handler fails and raises ConditionFailed once.
			AddGoal().TargetAmount = 1;
			all.CheckCompletedConditions();
			Assert.False(all.Fulfilled);
			Assert.Equal(new[] { "fulfilled", "failed" }, events);
		}
	}
}
