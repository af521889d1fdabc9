/*
 * Starts the map narrative intro and follows it until the narrative begins. Version A first
 * requests the tutorial area's narrative step and waits for login; both versions then switch to
 * Tutorial1 and attach OnNarrativeStep to the map screen. The steps then wait for the campaign
 * camera to focus and for the narrative to start. Leaving Finished detaches OnNarrativeStep and
 * attaches a one-shot MenuHide handler that turns the narrative background back on. The narrative
 * field carries the map screen's narrative from EndStep to that handler.
 */
using System;
using System.Linq;
using Game;
using Game.Components.CampaignMap;
using Game.DataTables;
using Game.Scripts.Events;
using Game.Tutorials;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Util;
using UserInterface.Screens;
using Color = System.Drawing.Color;

namespace UserInterface.Tutorials
{
    public sealed class NarrativeIntroTutorial : TutorialBase<NarrativeIntroTutorial.Step>
    {
        public override string ID { get; } = "NarrativeIntroTutorial";

        private const string kTutorialPOI = "Loc1_Building1";

        public enum Step
        {
            EnterMainMenu,
            WaitForCamera,
            WaitForNarrative,
            Finished
        }

        private CampaignCamera campaignCamera;
        /// <summary>
        /// Set in EndStep for Finished and read only when the menu hides.
        /// </summary>
        private Narrative narrative;

        private TutorialABTestVersion abTestVersion;

        /// <summary>
        /// Version A is used unless a caller passes another one.
        /// </summary>
        public NarrativeIntroTutorial(TutorialABTestVersion abTestVersion = TutorialABTestVersion.A)
        {
            this.abTestVersion = abTestVersion;
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.EnterMainMenu:
                    Sequence = TimelineSequence.Sequence("narrative_intro_tutorial", false);
                    // Only version A requests the narrative step and waits for login; the
                    // remaining setup runs for every version.
                    if (abTestVersion == TutorialABTestVersion.A)
                    {
                        Sequence
                            .Task(() =>
                            {
                                // tutorialArea is nullable, and .Value is read only after the null
                                // check.
                                if (CampaignMapTableData.Instance.tutorialArea != null)
                                {
                                    SceneManager.SendRequestMapNarrativeStep(CampaignMapTableData.Instance.tutorialArea.Value);
                                }
                            })
                            .WaitFor(() => Game.CaptainPlanet.Data.OnlineTrophyLevel.Instance.LoginDoneDelegate.Done);
                    }
                    Sequence
                        .Task(() =>
                        {
                            SceneManager.CurrentScene = Game.Scripts.SceneManager.Scene.Tutorial1;
                            // The map screen must exist here. OnNarrativeStep stays attached until
                            // EndStep for Finished removes it.
                            var mapScreen = ScreenManager.FindScreen<MapScreen>();
                            mapScreen.OnNarrativeStep += OnNarrativeStep;
                        })
                        .Go(Step.WaitForCamera);
                    break;

                case Step.WaitForCamera:
                    // Only the Focusing camera state advances the tutorial.
                    Sequence.WaitForEvent(Observe<CampaignCamera>.Instance, arg => arg.State).Where(state => state == CampaignCamera.State.Focusing).Go(Step.WaitForNarrative);
                    break;

                case Step.WaitForNarrative:
                    // The tutorial is finished as soon as the narrative starts, not when it ends.
                    Sequence.WaitForEvent(Observe<MapScreenNarrativeState>.Instance, arg => arg.State).Where(state => state == MapScreenNarrativeState.State.Started)
                        .Go(Step.Finished);
                    break;

                case Step.Finished:
                    // StartStep has no work for Finished; the cleanup runs in EndStep.
                    break;
            }
        }

        private void OnNarrativeStep(NarrativeStep narrativeStep)
        {
            var poiData = MapTableData.Instance.GetPOIAreaData("tutorial_area");
            poiData.ForEach(data => {
                // Only entries for the tutorial POI show a popup, each with the narrative id
                // stored in its own entry.
                if (data.poiID.Equals(kTutorialPOI))
                {
                    Global.Map.ShowMapPopUp(data.poiID, data.narrativeID);
                }
            });
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.Finished:
                    // A local function so it can detach itself, which makes it run on the first
                    // hide only.
                    void HideNarrative(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs args)
                    {
                        narrative.ShowBackground = true;
                        var screen = ScreenManager.FindScreen<MapScreen>();
                        screen.MenuHide -= HideNarrative;
                    }

                    var mapScreen = ScreenManager.FindScreen<MapScreen>();
                    mapScreen.MenuHide += HideNarrative;
                    mapScreen.OnNarrativeStep -= OnNarrativeStep;
                    narrative = mapScreen.Narrative;
                    break;
            }
        }
    }
}
