/*
 * Runs a looping tooltip tutorial for event levels, chosen by a SoftTutorialType flag. The
 * constructor waits for a scene change to a level while an event is active whose tutorial type
 * shares a flag with TutorialType. ShowTooltipStep holds the timing values and does the per-step
 * tooltip work. StartStep cycles through StepLoopStart, ShowTooltip and StepLoopEnd until the step
 * loop ends, then free play, the level-end sequence and Finished follow. The Handle methods move
 * on by assigning Sequence.CurrentStep directly.
 */
using System;
using System.Linq;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using L = Ixtarex.Logs.Log;

namespace UserInterface.Tutorials
{
	public class MultipleStepObjectTutorial : TutorialBase<MultipleStepObjectTutorial.Step>
	{
		/// <summary>
		/// Created in the constructor. The two timing properties only write through to it.
		/// </summary>
		private readonly ShowTooltipStep showTooltipStep;
		private int currentTooltip = 0;

		public SoftTutorialType TutorialType { get; }

		/// <summary>
		/// Write-only: sets the pause between tooltip steps on ShowTooltipStep.
		/// </summary>
		public Time WaitingTimeBetweenSteps
		{
			set { showTooltipStep.waitingTimeBetweenSteps = value; }
		}

		public Time StartingDelay
		{
			set { showTooltipStep.startingDelay = value; }
		}

		public override string ID { get; } = "MultipleStepObjectTutorial";

		public enum Step
		{
			WaitForTransition,
			StartingDelay,
			StepLoopStart,
			ShowTooltip,
			WaitForNext,
			StepLoopEnd,
			FreePlay,
			LevelEndSequence,
			Finished,
		}

		private EventManager EventManager
		{
			get { return Attached<EventManager>.Instance; }
		}

		private GameLogic GameLogic
		{
			get { return Attached<GameLogic>.Instance; }
		}

		private FreeBlastTapLogic tapLogic;

		private FreeBlastTapLogic TapLogic
		{
			// Caches the first FreeBlastTapLogic found. If none exists the field stays null, and
			// the query runs again on the next access.
			get { return tapLogic ?? (tapLogic = (from logic in Game.Components.Game.Instance.GetAll<TapLogic>() where logic is FreeBlastTapLogic select logic).FirstOrDefault() as FreeBlastTapLogic); }
		}

		public MultipleStepObjectTutorial(SoftTutorialType tutorialType)
		{
			TutorialType = tutorialType;
			Sequence = TimelineSequence.Sequence("multiple_step_object_tutorial", false);
			showTooltipStep = new ShowTooltipStep(this);

		    Sequence.Go(Step.WaitForTransition);

		    Sequence.Subscribe(Global.SceneManager.Observe, arg => arg.To)
                .Where(argTo => IngameScene.AsLevel(argTo) != null && EventManager.ActiveEvent != null && (EventManager.TutorialType.Type & TutorialType) > 0).Go(Step.StartingDelay);
		}

		protected override void OnStart()
		{
			// Without GameLogic, PreviousState keeps its earlier value.
			if (Attached<GameLogic>.Instance != null)
			{
				PreviousState = Attached<GameLogic>.Instance.CachedGameLogicState != MenuSystem.InGameState.Invalid ? Attached<GameLogic>.Instance.CachedGameLogicState : MenuSystem.InGameState.Loading;
			}
			// Level1_1 is set no matter which event level triggered the tutorial.
			SceneManager.CurrentScene = SceneManager.Scene.Level1_1;
		}

		protected override void OnStop()
		{
			SoftTutorialHelper.DisableOtherTiles();
			if (_startLevelEndSequence == false)
			{
				HideGrid();
			}
			SoftTutorialHelper.CleanUpTutorials(SoftTutorialHelper.HintType.Unknown);
			// Each UI piece is closed only if attached, so stopping works outside a level.
			if (Attached<UserInterface.UI.Flash.LevelUI>.Instance != null)
			{
				Attached<UserInterface.UI.Flash.LevelUI>.Instance.Close();
			}
			if (Attached<MessageLogic>.Instance != null)
			{
				Attached<MessageLogic>.Instance.DestroyMessage();
			}
		}

		protected override void StartStep(Step step)
		{
			switch (step)
			{
				case Step.StartingDelay:
					Sequence.Task(HandleStartingDelayStep);
					break;

				case Step.StepLoopStart:
					showTooltipStep.StepLoopStart();
					break;

				case Step.ShowTooltip:
					// The next step is chosen once, when this step starts. For example, an event
					// with steps.Length 1 goes to StepLoopEnd, and one with 3 goes to WaitForNext.
					Sequence.Go(Step.WaitForNext)
                        .Task(() => showTooltipStep.ShowTooltip()).Go(EventManager.ActiveEvent.steps.Length > 1 ? Step.WaitForNext : Step.StepLoopEnd)
						.Unless(() => freeBlueTilesTutorial);
					break;

				case Step.StepLoopEnd:
					// The loop returns to StepLoopStart when the game waits for input or an
					// objective check. The second Any argument is an ordinary bool, computed once
					// here. The last callback resets CurrentStep to this step.
					Sequence.InvokeAndWaitFor(() => showTooltipStep.StepLoopEnd(), Any(
                        Subscribe(GameLogic.Observe, args => args.State, GameLogic.State.WaitForPlayerInput, GameLogic.State.WaitForObjectiveCheck).Go(Step.StepLoopStart),
                        Sequence.CurrentStep == Step.WaitForNext
                        ), null, () => Sequence.CurrentStep = step).Go(Step.FreePlay);
					break;

				case Step.FreePlay:
					Sequence.Task(HandleFreePlayStep);
					break;

				case Step.LevelEndSequence:
				    Sequence.Go(Step.Finished).InvokeAndWaitFor(SoftTutorialHelper.StartLevelEndSequence, Step.Finished);
					break;

				case Step.Finished:
					// Disabling the other tiles waits until no level-end sequence is running.
					Sequence.WhenTrue(() => _startLevelEndSequence == false, () => SoftTutorialHelper.DisableOtherTiles());

					Sequence.End();
					break;
			}
		}

		protected override void EndStep(Step step)
		{
		}

		private void HandleStartingDelayStep()
		{
			// Dimming is skipped for the free blue tiles variant.
			if (!freeBlueTilesTutorial)
			{
				DimTheStageExceptTiles(DimMode.ObjectiveChange);
			}
			// Jumps straight to ShowTooltip, so StepLoopStart is not run before the first tooltip.
			Sequence.CurrentStep = Step.ShowTooltip;
		}

		private void HandleStepLoopEndStep()
		{
			showTooltipStep.StepLoopEnd();

			if (Sequence.CurrentStep == Step.WaitForNext)
			{
				Sequence.CurrentStep = Step.StepLoopStart;
			}
		}

		private void HandleFreePlayStep()
		{
			// The stage is not dimmed if the tutorial is still waiting for its transition.
			if (!freeBlueTilesTutorial && Sequence.CurrentStep != Step.WaitForTransition)
			{
				DimTheStageExceptTiles(DimMode.ObjectiveChange);
			}

			Sequence.CurrentStep = Step.LevelEndSequence;
		}
	}
}
