/*
 * A component table of tutorial rows. On each refresh it disables the tutorials that
 * TutorialID.IsABTesting rejects, calls CleanupExcessiveForcedLevelString, and then applies the
 * override rows. An override replaces the Level of the matching tutorial. After that, the bomb,
 * rocket and disco-ball tutorials, when present, take their level from the first entry of the
 * experiments table's promotion list, named within CampaignTypes.Advanture. InitTutorials only
 * ever sets Enabled to false, so calling it again with another version cannot re-enable a
 * tutorial.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Tutorials;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game.DataTables
{
    [Component("DataTables/TutorialsDataTable")]
    public class TutorialsDataTable : CrmTableComponent, IFastAccess
    {
        public List<TutorialData> Tutorials { private set; get; }
        public List<TutorialOverrideData> OverriddenTutorials { private set; get; }
        public string BombTutorialLevel { private set; get; }
        public string RocketTutorialLevel { private set; get; }
        public string DiscoBallTutorialLevel { private set; get; }
        private TutorialABTestVersion? tutorialVersion;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// These are the Ids that the powerup-level lookups match against the Tutorials rows.
        /// </summary>
        public const string kBombTutorialID = "BombTuto";
        public const string kRocketTutorialID = "RocketTuto";
        public const string kDiscoBallTutorialID = "DiscoBallTuto";

        protected override void OnTableRefreshed()
        {
            // A refresh passes a null version; IsABTesting decides for each tutorial what a null
            // version means.
            InitTutorials(null);
            CleanupExcessiveForcedLevelString();
            OverrideTutorials();
        }

        public void OverrideTutorials()
        {
            // With no override rows, the powerup tutorial levels are not set either, because
            // OverridePowerUpTutorialLevels is reached only after the loop.
            if (OverriddenTutorials == null)
            {
                return;
            }

            for (var i = 0; i < OverriddenTutorials.Count; i++)
            {
                OverrideTutorial(OverriddenTutorials[i]);
            }

            OverridePowerUpTutorialLevels();
        }

        private void OverrideTutorial(TutorialOverrideData overriddenTutorial)
        {
            // Only the first tutorial with the override's Id changes; an Id that matches no
            // tutorial is skipped without any log.
            TutorialData tutorialToOverride =
                Tutorials.FirstOrDefault((x) => x.Id == overriddenTutorial.Id);

            if (tutorialToOverride != null)
            {
                OverrideTutorialData(tutorialToOverride, overriddenTutorial);
            }
        }

        private void OverrideTutorialData(TutorialData tutorialToOverride, TutorialOverrideData overrideData)
        {
            // Only Level is copied; Enabled and the tutorial's other fields stay as they were.
            tutorialToOverride.Level = overrideData.Level;
        }

        private void OverridePowerUpTutorialLevels()
        {
            TutorialData powerUpTutorial =
                Tutorials.FirstOrDefault((x) => x.Id == kBombTutorialID);
            // When the tutorial row is missing or the promotion list is null or empty, the level
            // property keeps its previous value, which is null if it was never set.
            if (powerUpTutorial != null)
            {
                ExperimentsDataTable expTable = CrmDataTables.Get<ExperimentsDataTable>();
                List<PowerUpType> bombAppearLevels = expTable.GetPowerUpsForPromotion(PromotionData.PromotionType.BombTile);
                if (bombAppearLevels != null && bombAppearLevels.Count > 0)
                {
                    // Only the first listed powerup is used; it is turned into a level name in the
                    // adventure campaign.
                    BombTutorialLevel = LevelUtils.LevelWitCampaignName(bombAppearLevels[0], CampaignTypes.Advanture);
                }
            }
        
            powerUpTutorial =
                Tutorials.FirstOrDefault((x) => x.Id == kRocketTutorialID);
            if (powerUpTutorial != null)
            {
                ExperimentsDataTable expTable = CrmDataTables.Get<ExperimentsDataTable>();
                List<PowerUpType> rocketAppearLevels = expTable.GetPowerUpsForPromotion(PromotionData.PromotionType.RocketTile);
                if (rocketAppearLevels != null && rocketAppearLevels.Count > 0)
                {
                    RocketTutorialLevel = LevelUtils.LevelWitCampaignName(rocketAppearLevels[0], CampaignTypes.Advanture);
                }
            }
        
            powerUpTutorial =
                Tutorials.FirstOrDefault((x) => x.Id == kDiscoBallTutorialID);
            if (powerUpTutorial != null)
            {
                ExperimentsDataTable expTable = CrmDataTables.Get<ExperimentsDataTable>();
                List<PowerUpType> discoBallAppearLevels = expTable.GetPowerUpsForPromotion(PromotionData.PromotionType.DiscoTile);
                if (discoBallAppearLevels != null && discoBallAppearLevels.Count > 0)
                {
                    DiscoBallTutorialLevel = LevelUtils.LevelWitCampaignName(discoBallAppearLevels[0], CampaignTypes.Advanture);
                }
            }
        }

        public void InitTutorials(TutorialABTestVersion? tutorialVersion)
        {
            this.tutorialVersion = tutorialVersion;
            // Tutorials must be loaded before this call. Rows are only ever disabled here, so a
            // tutorial disabled for one version stays disabled when a later call passes another
            // version.
            foreach(TutorialData tutorialData in Tutorials)
            {
                TutorialID tutorialID = new TutorialID(tutorialData.Id);
                if(tutorialID.IsABTesting(tutorialVersion) == false)
                {
                    tutorialData.Enabled = false;
                }
            }
        }

        #region IFastAccess

        /// <summary>
        /// Forwards to FastAccess.SetFastValue with this table's static token map.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) { FastAccess.SetFastValue<TutorialsDataTable>(__FastAccessMap, this, token, level, value); }

#endregion
    }
}
