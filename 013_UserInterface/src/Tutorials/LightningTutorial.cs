/*
 * Runs the two-tooltip lightning tutorial in Level1_1. The constructor waits at WaitForTransition
 * for a scene change to Level1_1. ShowTooltip highlights main tiles, stores the tap logic and
 * shows the first or second tooltip. The steps then forbid blasting, wait for player input, show
 * the second tooltip while tiles get forbidden, release the tap logic for free play and,
 * optionally, run the level-end sequence. The tapLogic field links these steps: ShowTooltip is the
 * only place that sets it.
 */
using System;
using System.Linq;
using Game;
using Game.Components;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Util;

namespace UserInterface.Tutorials
{
	public class LightningTutorial : TutorialBase<LightningTutorial.Step>
	{
		public override string ID { get; } = "LightningTutorial";

		public enum Step
		{
			WaitForTransition,
			ShowTooltipOne,
			WaitForNext,
			ShowTooltipTwo,
			FreePlay,
			LevelEndSequence,
			Finished,
		}

		/// <summary>
		/// Set only by ShowTooltip from GameLogic.TapLogicFor. Every step from WaitForNext on
		/// depends on it.
		/// </summary>
		private FreeBlastTapLogic tapLogic;

		public LightningTutorial()
		{
			Sequence = TimelineSequence.Sequence("lightning_tutorial", false);

			Sequence.Go(Step.WaitForTransition);

			// A null scene target gives null == true, which is false, so only a real change to
			// Level1_1 advances the tutorial.
			Sequence.Subscribe(SceneManager.Observe, args => args.To)
                .Where(args => args?.Equals(IngameScene.Level1_1) == true).Go(Step.ShowTooltipOne);
        }

		protected override void OnStart()
		{
		    // Forces the current scene to Level1_1 as soon as the tutorial starts.
		    SceneManager.CurrentScene = SceneManager.Scene.Level1_1;
		}

		protected override void OnStop()
		{
			SoftTutorialHelper.DisableOtherTiles();
			Attached<LevelUI>.Instance.Close();
		}

		protected override void StartStep(Step step)
		{
			switch (step)
			{
				case Step.ShowTooltipOne:
					// The first tooltip is invoked on the way to WaitForNext, and that call also
					// assigns tapLogic.
					Sequence.Go(Step.WaitForNext)
                        .InvokeAndWaitFor(() => ShowTooltip(1), Step.WaitForNext).In(300);
					break;

				case Step.WaitForNext:
					// The is-test is false for null too, so entering this step before ShowTooltip
					// has run throws.
					if (!(tapLogic is FreeBlastTapLogic))
					{
					    throw new Exception("Something is wrong, the tap logic should be a FreeBlastTapLogic");
					}
					tapLogic.ForbidBlast = true;
				    // Advances on WaitForPlayerInput unless the last turn has results with no Pit.
				    // When TurnChangeResults is null the guard is false, so the step advances.
				    Sequence.Subscribe(GameLogic.Observe, arg => arg.State, GameLogic.State.WaitForPlayerInput)
                        .Go(Step.ShowTooltipTwo)
                        .Unless(() => _gameLogic.TurnChangeResults != null && _gameLogic.TurnChangeResults.Pit == null);
                    break;

				case Step.ShowTooltipTwo:
					// Shows tooltip 2 and waits either for FreePlay or for two things together: a
					// GameLogic state subscription that invokes ForbidTile, and a ForbidTile event
					// on a tile tagged Pit.
					Sequence.Go(Step.FreePlay).InvokeAndWaitFor(() => ShowTooltip(2), Any(
                        Step.FreePlay,
                        AllOf(Subscribe(GameLogic.Observe, arg => arg.State, GameLogic.State.ComputeTurnChanges, GameLogic.State.AnimateTileActions, GameLogic.State.WaitForPlayerInput, GameLogic.State.WaitForObjectiveCheck)
                            .Invoke(tapLogic.ForbidTile),
                        tapLogic.ForbidTile.Subscribe().Where(tile => tile.TileComponent.Tags.Split(',').Any(tag => tag.Equals(NewTileTags.Pit)))
                        )));
                    break;

				case Step.FreePlay:
					Sequence.Task(() =>
					{
						// Free play turns on lightning taps and releases both forbidden-tile kinds
						// set during the tooltips.
						if (tapLogic is FreeBlastTapLogic)
						{
							((FreeBlastTapLogic)tapLogic).AllowLightningTap = true;
							((FreeBlastTapLogic)tapLogic).ReleaseForbiddenTiles();
							((FreeBlastTapLogic)tapLogic).ReleaseForbiddenTile();
						}
						else
						{
							throw new Exception("Something is wrong, the tap logic should be a FreeBlastTapLogic");
						}
					}).Go(Step.LevelEndSequence);
					break;

				case Step.LevelEndSequence:
				    // The guard is true when OfferLightTutorial is false, so the level-end
				    // sequence depends on that flag.
				    Sequence.Go(Step.Finished).InvokeAndWaitFor(SoftTutorialHelper.StartLevelEndSequence, Step.Finished)
                        .Unless(() => !OfferLightTutorial);
                    break;

				case Step.Finished:
					Sequence.End();
					break;
			}
		}

		protected override void EndStep(Step step)
		{
		}

		private void ShowTooltip(int step)
		{
			// Any value other than 2 leaves Lightning1. For example, ShowTooltip(3) shows the
			// first tooltip.
			SoftTutorialType tutorialType = SoftTutorialType.Lightning1;
			switch (step)
			{
				case 1:
					tutorialType = SoftTutorialType.Lightning1;
					break;
				case 2:
					tutorialType = SoftTutorialType.Lightning2;
					break;
			}

			SoftTutorialHelper.HighlightTilesTutorial(tile =>
			{
				// A tile is highlighted when any of its TileLogic components is tagged Main.
				return tile.Components<TileLogic>().Any(tileLogic => tileLogic.tag.Equals(NewTileTags.Main));
			});

			// Replaces tapLogic on every call, so the second tooltip fetches it again.
			tapLogic = GameLogic.TapLogicFor("ItemTap", new[] {NewTileTags.Main});

			SoftTutorialHelper.ShowTooltip(tutorialType);
		}

		private void FinishStep(int step)
		{
			SoftTutorialHelper.CleanUpTutorials();
			Stop();
		}
	}
}
