/*
 * Counts spawned reward tiles whose collected provider has a tag listed in the quest data's
 * PowerupTypes, toward Amount. A reward tile's TapReward proto component names, through
 * WhenCollected, the provider component on the tile's GameObject, and that provider's Tag is
 * checked. Matches build up in a pending counter and move into the saved GeneratedPowerupCount
 * when any level finishes. OnStart caches the event manager and subscribes, and OnStop
 * unsubscribes from that same instance.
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
    [Component("Scripts/Quests/GeneratePowerupQuest", true)]
	[DutyCycleAccessible(false)]
    [MakeFast(false, false, true, RPCLevel.NoRPC, false)]    
	[ExplicitFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{}, false)]
	[DependentFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{})]
    public class GeneratePowerupQuest : Quest
    {
        /// <summary>
        /// The amount to reach, from the quest's data.
        /// </summary>
        private int _target => ((GeneratePowerupQuestData)QuestData).Amount;

        /// <summary>
        /// The tags of the cluster providers that count, as the quest's data lists them.
        /// </summary>
        private string GetClusterProvidersTags() => ((GeneratePowerupQuestData)QuestData).PowerupTypes;

        public GeneratePowerupQuest(string characterId, string questId)
            : base(characterId, questId)
        {
        }

        private string targetTags;
        // Stored in OnStart so OnStop removes the handlers from the instance they were added to.
        private EventManager eventManager;

        // Rewards spawned since the last level finish that are not yet in GeneratedPowerupCount.
        private int unaccountedPowerupsCreated = 0;

        public override string QuestType => "CreatePowerup";

        public override int TargetAmount => _target;

        public override int Progress => GeneratedPowerupCount;

        // Pending rewards count only while the saved count is below target, e.g. target 4, saved
        // 2, pending 3 gives 5.
        public override int PossibleProgress
        { 
            get
            {
                if (GeneratedPowerupCount < _target)
                {
                    return GeneratedPowerupCount + unaccountedPowerupsCreated;
                }
                    
                return GeneratedPowerupCount;
            }

        }

        public string PowerupTypeLocId => base.QuestTypeLocId.ToString();

        [JsonProperty("Progress")]
        public int GeneratedPowerupCount { get; set; }

        public override void OnStart()
        {
            base.OnStart();

            eventManager = Game.Scripts.Events.EventManager.Instance;
            eventManager.OnLevelFinished += LevelFinished;
            // One tag string; Contains below is a substring test against it.
            targetTags = GetClusterProvidersTags();

            unaccountedPowerupsCreated = 0;

            eventManager.OnRewardSpawned += RewardSpawned;
        }

        public override void OnStop()
        {
            base.OnStop();

            eventManager.OnLevelFinished -= LevelFinished;

            eventManager.OnRewardSpawned -= RewardSpawned;
        }

        private void LevelFinished(object sender, Game.Scripts.Events.LevelFinishedEventArgs args)
        {
            // Folded in on every finish without checking whether the level was won.
            GeneratedPowerupCount += unaccountedPowerupsCreated;
            unaccountedPowerupsCreated = 0;

            TrackQuest();
        }

        private void RewardSpawned(Tile rewardTile)
        {
            TapRewardProtoDef reward = (TapRewardProtoDef)rewardTile.GetProtoComponent("TapReward");
            // WhenCollected names the provider component to fetch from the tile's own GameObject.
            ClusterProvider provider = (ClusterProvider)rewardTile.GameObject.GetComponent(reward.WhenCollected);

            if (targetTags.Contains(provider.Tag))
            {
                unaccountedPowerupsCreated++;
                TrackQuest();
            }
        }
    }
}
