/*
 * Runs the magnetic field tutorial in Level2_1 as a sequence from WaitForTransition through two
 * tooltips, free play and the level-end sequence. The constructor waits for Level2_1 to load and
 * then calls the private int overload of StartStep. That overload sets Sequence.CurrentStep
 * directly. The enum override builds each step's chain. The cleanup in OnStop depends on
 * _startLevelEndSequence, so the grid is hidden only if the level-end sequence never began.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Components;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Tutorials
{
	public partial class MagneticFieldTutorial : TutorialBase<MagneticFieldTutorial.Step>
	{
		public override string ID { get; } = "MagneticFieldTutorial";

		public enum Step
		{
			WaitForTransition,
			ShowTooltipOne,
			ShowTooltipTwo,
			FreePlay,
			LevelEndSequence,
			Finished,
		}

		private FreeBlastTapLogic tapLogic;
		private IEnumerable<Tile> highlightedTiles;

		/// <summary>
		/// Looked up lazily and cached. Single throws unless exactly one FreeBlastTapLogic
		/// component exists.
		/// </summary>
		private FreeBlastTapLogic TapLogic
		{
		    get
		    {
		        if (tapLogic == null)
		        {
					tapLogic = GameLogic.LogicComponents().OfType<FreeBlastTapLogic>().Single();
				}
		        return tapLogic;
		    }
		}

		private Sprite hole;

		public MagneticFieldTutorial()
		{
			
			Sequence = TimelineSequence.Sequence("magnetic_field_tutorial", false);

		    Sequence.Go(Step.WaitForTransition);

		    // AsLevel may return null, and the ?.Equals check keeps non-level scenes from
		    // matching.
		    Sequence.WaitForSceneLoad(args => IngameScene.AsLevel(args)?.Equals(IngameScene.Level2_1) == true).Subscribe(
		        () => StartStep((int) Step.ShowTooltipOne));
		}

		protected override void OnStart()
		{
			// Uses the cached game state unless it is Invalid, in which case Loading stands in.
			PreviousState = Attached<GameLogic>.Instance.CachedGameLogicState != MenuSystem.InGameState.Invalid ? Attached<GameLogic>.Instance.CachedGameLogicState : MenuSystem.InGameState.Loading;
			SceneManager.CurrentScene = SceneManager.Scene.Level2_1;
		}

		protected override void OnStop()
		{
			SoftTutorialHelper.DisableOtherTiles();
			freeBlueTilesTutorial = false;
			// The grid stays visible when the level-end sequence has started.
			if (_startLevelEndSequence == false)
			{
				HideGrid();
			}
			SoftTutorialHelper.CleanUpTutorials();
			Attached<UI.Flash.LevelUI>.Instance.Close();
		}

		protected override void StartStep(Step step)
		{
			switch (step)
			{
				case Step.ShowTooltipOne:
					Sequence.InvokeAndWaitFor(() => StartStep((int) Step.WaitForTransition), Step.Finished).In(20)
						.Go(Step.ShowTooltipTwo);
					break;
				case Step.ShowTooltipTwo:
					ShowTooltip(2);
					Sequence.WaitForTileTap(tile => IsHighlightedTile(tile), () => StartStep((int) Step.WaitForTransition)).Go(Step.FreePlay);
					break;
				case Step.FreePlay:
					// Guarded by the GameLogic Reset state; FinishStep stops the tutorial.
					Sequence.Go(Step.LevelEndSequence).InvokeAndWaitFor(() => FinishStep(), Step.LevelEndSequence).Unless(() => GameLogic.Observe.CurrentState == GameLogic.State.Reset);
					break;
				case Step.LevelEndSequence:
				    Sequence.Go(Step.Finished).InvokeAndWaitFor(SoftTutorialHelper.StartLevelEndSequence, Step.Finished);
					break;
				case Step.Finished:
					Sequence.End();
					break;
			}
		}

		protected override void EndStep(Step step)
		{
		}

		/// <summary>
		/// Maps ints to steps by the enum's values: 1 restarts from WaitForTransition and goes to
		/// ShowTooltipOne, and 2 sets ShowTooltipTwo. Any other value does nothing.
		/// </summary>
		private void StartStep(int step)
		{
			switch (step)
			{
				case 1:
					Sequence.CurrentStep = Step.WaitForTransition;
					Sequence.Go(Step.ShowTooltipOne);
					break;
				case 2:
					Sequence.CurrentStep = Step.ShowTooltipTwo;
					break;
			}
		}

		private void FinishStep()
		{
			Stop();
		}
	}
}
