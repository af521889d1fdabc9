/*
 * Sets up the campaign map and camera when the main menu starts, and runs the announcement step
 * for a point of interest. OnStart shows the campaign, restores the last viewed character and
 * earth from the current profile, and stops camera motion. CheckAnnounceMap returns early when the
 * narrative has no unused occurrence. Otherwise it places a hint hotspot, starts the announcement
 * tutorial and waits for the camera. It then records the chosen fighter, point of interest and
 * customization before selecting the objective.
 */
using Game.Animation;
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Game.DataTables;

using Ixtarex.Engine;
using Ixtarex.Aspects;

using System;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Game.Scripts
{
    [Component("Scripts/Main menu logic")]
    public partial class MainMenuLogic : Component
    {
        #region Exposed Fields
        /// <summary>
        /// Category groups these references under References in a property editor.
        /// </summary>
        [Category(referencesCategory)]
        public Map Map
        {
            get { return _map; }
            set { _map = value; }
        }

        [Category(referencesCategory)]
        public CampaignCamera CampaignCamera
        {
            set { _campaignCamera = value; }
        }

        [Category(referencesCategory)]
        public CameraBrain CameraBrain
        {
            set { _brain = value; }
        }

        public string FailureReason { get; private set; }

        /// <summary>
        /// The main menu's logic in the running world.
        /// </summary>
        public static MainMenuLogic Instance => Game.Components.Find.First<MainMenuLogic>();

        public Game.Narrative.RecreateNarrativePhoto RecreateNarrativePhoto => campaign.GetComponent<Game.Narrative.RecreateNarrativePhoto>();
        #endregion

        #region Internal Members
        private const string referencesCategory = "References";

        private Map _map;
        private CampaignCamera _campaignCamera;
        private CameraBrain _brain;

        public static bool IsLoading { private get; set; }
        #endregion

        #region Public Methods
        public override void OnStart()
        {
            campaign.gameObject.SetActive(true);
            campaign.ViewCharacter = ProfileChooser.CurrentProfile.LastViewAccessedCharacter;
            campaign.ProceedToEarth(ProfileChooser.CurrentProfile.LastViewAccessedEarth, true, false, true, null);

            // Zeroing the amplitude and both speeds stops camera brain motion before the position
            // is reset.
            _brain.Amplitude = 0;
            _brain.SpeedX = 0;
            _brain.SpeedY = 0;
            _campaignCamera.ResetCameraPosition();
        }

        public void AnimateCameraTo(string narrativeID)
        {

        }

        /// <summary>
        /// Never returns false. A non-null forcedNarrativeID replaces the narrative of the POI's
        /// customization.
        /// </summary>
        public async Task<bool> CheckAnnounceMap(POIAndCustomization poiAndCustomization, string forcedNarrativeID)
        {
            string narrativeID = forcedNarrativeID ?? poiAndCustomization.NarrativeID;
            // The character lookup runs before the queue check, so it happens even when the method
            // returns early.
            CharacterData charData = Game.Components.Find.First<CharacterDataTable>().Characters[poiAndCustomization.CharacterID];

            if (!Game.Scripts.GameProcessingAspect.NarrativeQueue.HasUnusedOccurrence(narrativeID))
                return true;

            // The hotspot carries the POI and customization being announced.
            HintHotspot hotspot = _campaignCamera.GameObject.AddComponent<HintHotspot>();
            hotspot.PoiHint = poiAndCustomization;

            campaign.Manager.SetTutorial("Announcement", campaign.gameObject);

            // Yields once per pass until the camera is idle, so the choices below are set only
            // after any camera move ends.
            while (_campaignCamera.IsBusy)
                await Task.Yield();

            campaign.FightController.ChosenFighter = charData;
            campaign.FightController.ChosenPOI = poiAndCustomization.POI.POI;
            campaign.FightController.ChosenCustomization = poiAndCustomization.Customization;
            campaign.FightController.IsChosenVillainBoss = false;

            // Objective selection comes last, after the fight controller holds the chosen fighter,
            // POI and customization.
            objectiveSelectionDelegate(poiAndCustomization.Customization.Objective, true);

            return true;
        }

        public MainMenuLogic() { }
        #endregion
    }
}
