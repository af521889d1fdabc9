/*
 * Runs the narrative and action point tutorial on the campaign map. EnterMainMenu loads Level1_1
 * and then waits for the Tutorial1 scene. The following steps wait for a character unlock, for a
 * narrative to start and finish, and for the current level to change. OutOfActionPoints closes the
 * out-of-action-points screen, and the callback places the hero and sets the level. EndIntro,
 * hooked to the campaign camera's animation end, can skip from WaitForNarrative ahead. Leaving
 * Finished loads Level2_1.
 */
using System;
using Game;
using Game.Components;
using Game.Scripts.Events;
using L = Ixtarex.Logs.Log;
using Ixtarex.Engine;
using Game.DataTables;
using System.Linq;
using Game.Tutorials;
using UserInterface.Screens;
using System.Threading;
using Game.Components.CampaignMap;
using Ixtarex.Util;
using LevelChange = Game.Scripts.SceneManager.LevelChange;

namespace UserInterface.Tutorials
{
	public sealed class NarrativeActionPointTutorial : TutorialBase<NarrativeActionPointTutorial.Step>
	{
		public override string ID { get; } = "NarrativeActionPointTutorial";

		/// <summary>
		/// The POI the hero is shown on. Its "Loc&lt;n&gt;" prefix also supplies the story level
		/// number.
		/// </summary>
		private const string kTutorialPOI = "Loc1_Building1";
		private const string kTutorialNarrativeID = "Loc1_Building1_Tutorial_Narrative";

		public enum Step
		{
			EnterMainMenu,
			WaitForCharacterUnlock,
			WaitForNarrative,
			OutOfActionPoints,
			Finished
		}

		protected override void StartStep(Step step)
		{
			switch (step)
			{
				case Step.EnterMainMenu:
                    var cancellationTokenSource = new CancellationTokenSource();
                    Sequence = TimelineSequence.Sequence("narrative_action_point_tutorial", false);
                    Sequence
                        .Task(() =>
                        {
                            // Requests the load before switching the scene. Once loading
                            // completes, the map narrative step is cleared with null.
                            Game.Components.LoadingManager.RequestLoadLevel("Level1_1", false);
                            SceneManager.CurrentScene = SceneManager.Scene.Level1_1;

                            var loadTransition = Game.Components.LoadingScreen.Instance.WaitForLoadCompletion();
                            loadTransition.OnCompletion(t =>
                            {
                                SceneManager.SendRequestMapNarrativeStep(null);
                                Complete();
                            });
                        });

                    Sequence
						.Subscribe(SceneManager.Observe, arg => arg.To).Where(args => args?.Equals(SceneManager.Scene.Tutorial1) == true).Go(Step.WaitForCharacterUnlock);

					Sequence
						.Entry(Step.WaitForNarrative)
						.WhenTrue(() => Attached<CampaignCamera>.Instance != null, () => Attached<CampaignCamera>.Instance.CampaignCameraAction.AnimationInfo.Finished += EndIntro);
                    Sequence
                        .Subscribe(Game.Scripts.SceneManager.Observe, arg => arg.From).Where(argFrom => PreviousState == MenuSystem.InGameState.PauseMenu)
                        .Go(Step.WaitForCharacterUnlock);
					break;
				case Step.WaitForCharacterUnlock:
					Sequence
						.PausableWaitForEvent(Game.Scripts.Events.EventManager.Observe, e => e.EventType, EventType.OnMapCharacterUnlocked);
					Sequence
						.WhenTrue(() => Attached<CampaignCamera>.Instance != null, () => Attached<CampaignCamera>.Instance.CampaignCameraAction.AnimationInfo.Finished += EndIntro);
                    Sequence
						.Go(Step.WaitForNarrative);
					break;

				case Step.WaitForNarrative:
					Sequence
						.PausableWaitForEvent(Observe<MapScreenNarrativeState>.Instance, arg => arg.State, MapScreenNarrativeState.State.Started)
						.PausableWaitForEvent(Observe<MapScreenNarrativeState>.Instance, arg => arg.State, MapScreenNarrativeState.State.Finished);
				    Sequence
                        .Subscribe(CaptainPlanetRepository.Observe, arg => arg.CurrentLevel).Go(Step.OutOfActionPoints).Unless(() => !(CaptainPlanetRepository.Instance.CurrentLevel is MapLevelsTableData.Level));
					break;
				case Step.OutOfActionPoints:
				    // Closes the out-of-action-points screen with HideOutOfActionPointsScreen as
				    // its callback, then waits for Finished.
				    Sequence.Go(Step.Finished).InvokeAndWaitFor(() => ScreenManager.CloseScreen<OutOfActionPointsFragment>(HideOutOfActionPointsScreen), Step.Finished);
					break;
				case Step.Finished:
					Sequence
						.WhenTrue(() => Attached<CampaignCamera>.Instance != null, () => Attached<CampaignCamera>.Instance.CampaignCameraAction.AnimationInfo.Finished -= EndIntro);
					break;
			}
		}

		protected override void EndStep(Step step)
		{
			switch (step)
			{
				case Step.Finished:
					// After Finished the tutorial switches to Level2_1, requests its load and runs
					// OnLevelInit once that scene has loaded.
					var scene = GetAttached<Scene>();
					SceneManager.CurrentScene = SceneManager.Scene.Level2_1;
					LoadingManager.RequestLoadLevel("Level2_1");
					scene.OnSceneLoaded(SceneManager.Scene.Level2_1, scene.OnLevelInit);
					break;
			}
		}

		private void HideOutOfActionPointsScreen()
		{
			Global.Map.ShowHeroOnPoi(kTutorialPOI);
			((CaptainPlanetRepository)Repository.Instance).CurrentLevel = ((CaptainPlanetRepository) Repository.Instance).GetLevelData(int.Parse(kTutorialPOI.Split('_')[0].Substring(3)), EpisodeStageMode.Type.STORY);

            // FindScreen's result is used without a check, so the map screen must be open when the
            // callback runs.
            UserInterface.Screens.MapScreen screen = ScreenManager.FindScreen<MapScreen>();
	        screen.Data.actionPointsLabel.visible = true;
			screen.Data.actionPoints.visible = true;
			screen.Data.actionPointsAnim.visible = true;
		}

	    private void OnNarrativeStep(NarrativeStep narrativeStep)
	    {
            var poiData = MapTableData.Instance.GetPOIAreaData("tutorial_area");
            poiData.ForEach(data => {
                if (data.poiID.Equals(kTutorialPOI))
                {
                    Global.Map.ShowMapPopUp(data.poiID, kTutorialNarrativeID);
                }
            });
        }

		private void EndIntro(object t)
		{
			// A camera animation ending in any other step is ignored.
			if (Sequence.CurrentStep == Step.WaitForNarrative)
			{
				Sequence.CurrentStep = Step.OutOfActionPoints;
			}
		}
	}
}
