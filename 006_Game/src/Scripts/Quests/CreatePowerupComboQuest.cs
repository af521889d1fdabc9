/*
 * Counts spawned combo tiles whose provider tag matches the quest data's ComboTags, toward the
 * data's Amount. Each match during a level goes into a pending counter, and LevelFinished moves it
 * into the saved CreatedPowerupAmount. The move happens on every finish, since the args are not
 * checked. OnStart subscribes to the events and reads the tags, and OnStop unsubscribes, so events
 * arriving before OnStart would find targetTags unset. Every change calls TrackQuest so listeners
 * can refresh.
 */
using Game.DataTables.Quests;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using System;
using Ixtarex.Aspects;
using Newtonsoft.Json;

namespace Game.Scripts.Quests
{
    [Component("Scripts/Quests/CreatePowerupComboQuest", true)]
	[DutyCycleAccessible(false)]
    [MakeFast(false, false, true, RPCLevel.NoRPC, false)]    
	[ExplicitFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{}, false)]
	[DependentFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{})]
    public class CreatePowerupComboQuest : Quest
    {
        /// <summary>
        /// The amount to reach, from the quest's data.
        /// </summary>
        private int _target => ((CreatePowerupComboQuestData)QuestData).Amount;

        /// <summary>
        /// The tags of the cluster providers that count, as the quest's data lists them.
        /// </summary>
        private string GetClusterProvidersTags() => ((CreatePowerupComboQuestData)QuestData).ComboTags;

        public CreatePowerupComboQuest(string characterId, string questId)
            : base(characterId, questId)
        {
        }

        // A single string, so the tag test is a substring match: with tags "RocketBomb", a
        // provider tagged "Rocket" also counts.
        private string targetTags;

        // Combos seen in the current level that are not yet added to CreatedPowerupAmount; reset
        // in OnStart and emptied at each level finish.
        private int unaccountedCombosCreated = 0;

        public override string QuestType => "CreateComboStrip";

        public override int TargetAmount => _target;

        public override int Progress => CreatedPowerupAmount;

        public string ComboTypeLocId => base.QuestTypeLocId.ToString();

        // Saved under the same "Progress" key the other quests use.
        [JsonProperty("Progress")]
        public int CreatedPowerupAmount { get; set; }


        // Adds pending combos only while the saved count is below target, e.g. target 5, saved 3,
        // pending 4 gives 7 (PossibleProgressClamped shows 5); with 5 saved, pending combos are no
        // longer shown.
        public override int PossibleProgress
        { 
            get
            {
                if (CreatedPowerupAmount < _target)
                {
                    return CreatedPowerupAmount + unaccountedCombosCreated;
                }

                return CreatedPowerupAmount;
            }

        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnStart()
        {
            base.OnStart();

            Game.Scripts.Events.EventManager.Instance.OnLevelFinished += LevelFinished;
            // Tags are read once per start, so changes to QuestData after OnStart are not seen.
            targetTags = GetClusterProvidersTags();

            unaccountedCombosCreated = 0;

            Game.Scripts.Events.EventManager.Instance.OnComboSpawned += ComboSpawned;
        }

        public override void OnStop()
        {
            base.OnStop();

            Game.Scripts.Events.EventManager.Instance.OnLevelFinished -= LevelFinished;

            Game.Scripts.Events.EventManager.Instance.OnComboSpawned -= ComboSpawned;
        }

        private void ComboSpawned(Tile comboTile)
        {
            // The tile's provider must be set; its Tag is what gets matched.
            ClusterProvider powerupProvider = comboTile.TileProvider;

            if (targetTags.Contains(powerupProvider.Tag))
            {
                unaccountedCombosCreated++;
                TrackQuest();
            }
        }

        private void LevelFinished(object sender, Game.Scripts.Events.LevelFinishedEventArgs args)
        {
            // Runs on any level finish, won or lost, so pending combos always become saved
            // progress.
            CreatedPowerupAmount += unaccountedCombosCreated;
            unaccountedCombosCreated = 0;
            TrackQuest();

        }
    }
}
