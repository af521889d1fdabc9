/*
 * Shows one soft tooltip for a tile or object type, then lets the player play freely. The
 * constructor stores the options and starts at WaitForTransition. StartStep chains an optional
 * delay, the tooltip, free play with forbidden tiles released, and the level-end sequence.
 * ShowTooltipAndHighlightTiles takes one of two paths. When the game can initialise the tutorial
 * for the target tags, it highlights tiles by type; otherwise it dims the stage and works out a
 * forbidden rectangle. Subclasses can override that method.
 */
using System.Linq;
using Game;
using Game.Components;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Collections;
using Ixtarex.Engine;

namespace UserInterface.Tutorials
{
	public class ObjectTutorial : TutorialBase<ObjectTutorial.Step>
	{
		public override string ID { get; } = "ObjectTutorial";

		public enum Step
		{
			WaitForTransition,
			StartingDelay,
			ShowTooltip,
			FreePlay,
			LevelEndSequence,
			Finished,
		}

		private FreeBlastTapLogic tapLogic;
		private Ixtarex.Engine.UI.Flash.Display.Sprite hole;

		protected bool GetOnlyConnectedTags;
		protected bool NoTap;
		protected float StartingDelay;

		protected bool ForceTap;

		public SoftTutorialType TutorialType { get; }

		/// <summary>
		/// By default only main tiles are targeted, tapping stays on, there is no delay, and
		/// ForceTap is true.
		/// </summary>
		public ObjectTutorial(SoftTutorialType tutorialType, bool getOnlyConnectedTags = false, bool noTap = false, float startingDelay = 0f, bool forceTap = true)
		{
			TutorialType = tutorialType;
			GetOnlyConnectedTags = getOnlyConnectedTags;
			NoTap = noTap;
			StartingDelay = startingDelay;
			ForceTap = forceTap;
			
			Sequence = TimelineSequence.Sequence("object_tutorial", false);

		    Sequence.Go(Step.WaitForTransition);
		}

		protected override void OnStart()
		{
			if (Attached<GameLogic>.Instance != null)
			{
				// Uses the cached game state unless it is Invalid, in which case Loading stands
				// in; without GameLogic, PreviousState is left as it was.
				PreviousState = Attached<GameLogic>.Instance.CachedGameLogicState != MenuSystem.InGameState.Invalid ? Attached<GameLogic>.Instance.CachedGameLogicState : MenuSystem.InGameState.Loading;
			}
		}

		protected override void OnStop()
		{
			// Resets the free blue tiles flag so the next tutorial starts without it.
			freeBlueTilesTutorial = false;
			if (_startLevelEndSequence == false)
			{
				HideGrid();
			}
			SoftTutorialHelper.CleanUpTutorials();
			if (Attached<UI.Flash.LevelUI>.Instance != null)
			{
				Attached<UI.Flash.LevelUI>.Instance.Close();
			}
		}

		protected override void StartStep(Step step)
		{
			switch (step)
			{
				case Step.StartingDelay:
					// The delay task runs first, and the tooltip is skipped for the free blue
					// tiles variant.
					Sequence.Task(StartingDelay).Go(Step.ShowTooltip).Unless(() => freeBlueTilesTutorial);
					break;

				case Step.ShowTooltip:
					// After showing the tooltip the step waits until the sequence is not in
					// LevelEndSequence and no StartBlast state is active. It then hides the
					// tooltip grid and background, if LevelUI is attached, and goes to FreePlay.
					Sequence.Task(() => ShowTooltipAndHighlightTiles()).WaitFor(() => Sequence.CurrentStep != Step.LevelEndSequence && !Observe<GameLogic>.Instance.State.HasValue(GameLogic.State.StartBlast)).Task(() =>
					{
						if (HasAttached<UI.Flash.LevelUI>())
						{
							var ui = Attached<UI.Flash.LevelUI>.Instance;
							ui.Tooltip.Model.grid.visible = false;
							ui.Model.bg.visible = false;
						}
					}).Go(Step.FreePlay);
					break;
				case Step.FreePlay:
					Sequence.Go(Step.LevelEndSequence).InvokeAndWaitFor(() =>
					{
						// The is-test also skips the release when tapLogic is null.
						if (tapLogic is FreeBlastTapLogic)
						{
							((FreeBlastTapLogic) tapLogic).ReleaseForbiddenTiles();
							((FreeBlastTapLogic) tapLogic).ReleaseForbiddenTile();
						}
					}, Step.Finished);
					break;

				case Step.LevelEndSequence:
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

		protected virtual void ShowTooltipAndHighlightTiles()
		{
			// For example, GetOnlyConnectedTags = true targets Connected and Main tiles, and false
			// targets Main only.
			string[] targetTags = GetOnlyConnectedTags ? new[] {NewTileTags.Connected, NewTileTags.Main} : new[] {NewTileTags.Main};
			// The result chooses the path: highlighting on success, dimming and a forbidden
			// rectangle on failure.
			if (Game.Components.Game.Instance.TryInitializeTutorial(targetTags))
			{
				bool IsMain(Tile tile)
				{
					return tile.Is(NewTileTags.Main);
				}

				switch (TutorialType)
				{
					case SoftTutorialType.StarSpecial:
						SoftTutorialHelper.HighlightTilesTutorial(tile => IsMain(tile) || tile.Is(NewTileTags.OnStage));
						break;
					case SoftTutorialType.ColorBombSpecial:
						SoftTutorialHelper.HighlightTilesTutorial(tile =>
						{
							// Colour bomb highlighting uses position: any tile drawn inside
							// OnStageRect, plus tiles tagged OnStage.
							return Rect.ContainsPoint(tile.DrawPosition, OnStageRect) || tile.Is(NewTileTags.OnStage);
						});
						break;
					case SoftTutorialType.PopWeaselTutorial:
						string[] tags = { NewTileTags.Weasel };
						// A second initialisation for Weasel tiles; if it fails nothing is
						// highlighted for this type.
						if (Game.Components.Game.Instance.TryInitializeTutorial(tags))
						{
							SoftTutorialHelper.HighlightTilesTutorial(tile => tile.Tags.Contains(NewTileTags.Weasel) || tile.Is(NewTileTags.OnStage));
						}
						break;
					default:
						if (GetOnlyConnectedTags)
						{
							// Connected mode highlights Connected tiles and tiles tagged with the
							// literal "Leader".
							SoftTutorialHelper.HighlightTilesTutorial(tile => tile.Is(NewTileTags.Connected) || tile.Is("Leader"));
						}
						else
						{
							if (HasAttached<EventManager>() && Attached<EventManager>.Instance.EventType == EventType.BrickAndMortarEvent)
							{
								SoftTutorialHelper.HighlightTilesTutorial(tile => IsMain(tile) || tile.Is(NewTileTags.OnStage));
							}
							else
							{
								SoftTutorialHelper.HighlightTilesTutorial(tile => IsMain(tile) || tile.Is(NewTileTags.OnStage));
							}
						}
						break;
				}

				if (tapLogic is FreeBlastTapLogic)
				{
					((FreeBlastTapLogic) tapLogic).ForbidBlast = true;
				}

				// Switches to NothingTapLogic when NoTap is set, or when a brick-and-mortar
				// tooltip runs in an event other than the railway race. For example,
				// BrickAndMortarTutorial1 during RailwayRaceEvent with NoTap false keeps the
				// current tap logic.
				if (NoTap || (HasAttached<EventManager>() && !Attached<EventManager>.Instance.EventType.Equals(EventType.RailwayRaceEvent) && (TutorialType == SoftTutorialType.BrickAndMortarTutorial1 || TutorialType == SoftTutorialType.BrickAndMortarTutorial2)))
				{
					tapLogic = GameLogic.LogicComponents().OfType<NothingTapLogic>().Single();
				    ((TapLogic) tapLogic).ForceTap = ForceTap;
				}
			}
			else
			{
				// ForceTap picks the ForceForbidTap dim mode; otherwise Tute is used.
				DimTheStageExceptTiles(ForceTap ? DimMode.ForceForbidTap : DimMode.Tute, HintType.Hint1, TutorialType);
				// Every case below overwrites this starting value.
				Rect rect = Rect.NegativeInfinity;
				switch (TutorialType)
				{
					case SoftTutorialType.StarSpecial:
						rect = GameLogic.MainTile.Aabb.Rect;
						break;
					case SoftTutorialType.ColorBombSpecial:
						rect = OnStageRect;
						break;
					case SoftTutorialType.BrickAndMortarTutorial1:
					case SoftTutorialType.BrickAndMortarTutorial2:
						// Brick-and-mortar tooltips restrict taps to the main tile's bounds only
						// in the brick-and-mortar event; elsewhere the on-stage rectangle is used.
						if (HasAttached<EventManager>() && Attached<EventManager>.Instance.EventType == EventType.BrickAndMortarEvent)
						{
							rect = GameLogic.MainTile.Aabb.Rect;
						}
						else
						{
							rect = OnStageRect;
						}
						break;
					default:
						rect = OnStageRect;
						break;
				}

				if (tapLogic is FreeBlastTapLogic)
				{
					((FreeBlastTapLogic) tapLogic).ForbidTilesRect = rect;
				}
			}

			if (tapLogic is FreeBlastTapLogic)
			{
				((FreeBlastTapLogic) tapLogic).AllowLightningTap = true;
			}

			// During the railway race the brick-and-mortar tooltips are swapped for their railway
			// versions. For example, BrickAndMortarTutorial2 shows RailwayRaceTutorial2, and other
			// types are left unchanged.
			SoftTutorialType tutorialTypeLocal = TutorialType;
			if (HasAttached<EventManager>() && Attached<EventManager>.Instance.EventType == EventType.RailwayRaceEvent)
			{
				switch (TutorialType)
				{
					case SoftTutorialType.BrickAndMortarTutorial1:
						tutorialTypeLocal = SoftTutorialType.RailwayRaceTutorial1;
						break;
					case SoftTutorialType.BrickAndMortarTutorial2:
						tutorialTypeLocal = SoftTutorialType.RailwayRaceTutorial2;
						break;
				}
			}

			SoftTutorialHelper.ShowTooltip(tutorialTypeLocal);
		}
	}
}
