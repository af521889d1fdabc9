/*
 * Runs a TutorialBase subclass whose hooks only append to Calls, so the order in which
 * TutorialBase calls them can be compared as a list. Boot makes it through a Booter's constructor
 * delegate, hooks the completing and cancelling events into a second list and starts it. The tests
 * then either jump to the last step or cancel, and try Start again.
 */
using System.Collections.Generic;
using Game.Tutorials;
using UserInterface.Tutorials;
using Xunit;

namespace Program.Tests.UserInterface
{
	public class TutorialBaseTests
	{
		private sealed class RecordingTutorial : TutorialBase<RecordingTutorial.Step>
		{
			/// <summary>
			/// Declared order matters: Start enters WaitForStart, NextStep follows this order, and
			/// reaching Finished completes the tutorial.
			/// </summary>
			public enum Step
			{
				WaitForStart,
				ShowHand,
				Finished
			}

			public readonly List<string> Calls = new List<string>();

			public override string ID => "RecordingTutorial";

			protected override void StartStep(Step step) => this.Calls.Add("start " + step);

			protected override void EndStep(Step step) => this.Calls.Add("end " + step);

			protected override void OnStart() => this.Calls.Add("OnStart");

			protected override void OnStop() => this.Calls.Add("OnStop");

			protected override void SkipTutorial() => this.Calls.Add("Skip");
		}

		/// <summary>Builds and starts the tutorial the way TutorialManager.StartTutorial does.</summary>
		private static ITutorial Boot(List<string> finished)
		{
			var booter = new Booter(b => new RecordingTutorial()) { TutorialID = "RecordingTutorial" };
			ITutorial tutorial = booter.Constructor(booter);
			tutorial.FinishedCompleting += (sender, args) => finished.Add("completed " + ((ITutorial)sender).TutorialID);
			tutorial.FinishedCancelling += (sender, args) => finished.Add("cancelled");
			tutorial.Start();
			return tutorial;
		}

		[Fact]
		public void StepsRunInOrderAndTheLastStepCompletesTheTutorial()
		{
			var finished = new List<string>();
			var tutorial = (RecordingTutorial)Boot(finished);

			// Start has entered WaitForStart, so the next step is the one declared after it.
			Assert.Equal(RecordingTutorial.Step.ShowHand, tutorial.NextStep);
			tutorial.JumpNow(tutorial.NextStep);
			Assert.Empty(finished);
			// Ending ShowHand, running Finished through both hooks and then OnStop all happen in
			// this one jump.
			tutorial.JumpNow(RecordingTutorial.Step.Finished);

			Assert.Equal(new[] { "OnStart", "start WaitForStart", "end WaitForStart", "start ShowHand", "end ShowHand",
				"start Finished", "end Finished", "OnStop" }, tutorial.Calls);
			Assert.True(tutorial.IsCompleted);
			Assert.Equal(new[] { "completed RecordingTutorial" }, finished);

			// A completed tutorial does not start over.
			tutorial.Start();
			Assert.False(tutorial.IsRunning);
		}

		[Fact]
		public void CancellingSkipsEndsTheStepAndLetsTheTutorialBootAgain()
		{
			var finished = new List<string>();
			var tutorial = (RecordingTutorial)Boot(finished);

			tutorial.Cancel();

			Assert.Equal(new[] { "OnStart", "start WaitForStart", "Skip", "end WaitForStart", "OnStop" }, tutorial.Calls);
			Assert.False(tutorial.IsCompleted);
			Assert.Equal(new[] { "cancelled" }, finished);

			tutorial.Start();
			Assert.True(tutorial.IsRunning);
		}
	}
}
