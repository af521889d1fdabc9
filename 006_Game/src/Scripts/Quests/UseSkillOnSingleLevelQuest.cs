/*
 * Counts activations of clusters whose provider type is RegularSkill, toward the data's Amount.
 * Activations build up in unaccountedAmount and are added to the saved accountedAmount when a
 * level finishes. That saved sum is never reset in this code, so it carries across levels.
 * RetryCounter goes up on every LevelClosed event and returns to zero on every LevelFinished.
 * OnStart subscribes and OnStop unsubscribes.
 */
using Game.DataTables.Quests;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game.Scripts.Quests
{
    [Component("Scripts/Quests/UseSkillOnSingleLevelQuest", true)]
	[DutyCycleAccessible(false)]
    [MakeFast(false, false, true, RPCLevel.NoRPC, false)]    
	[ExplicitFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{}, false)]
	[DependentFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{})]
    public class UseSkillOnSingleLevelQuest : Quest
    {
        /// <summary>
        /// The amount to reach, from the quest's data.
        /// </summary>
        private int _target => ((UseSkillOnSingleLevelQuestData)QuestData).Amount;

        public UseSkillOnSingleLevelQuest(string characterId, string questId)
            : base(characterId, questId)
        {
        }

        private EventManager eventManager;

        // Activations in the current level not yet added to accountedAmount.
        private int unaccountedAmount = 0;

        // A private field, serialized under "Progress" because of the attribute.
        [JsonProperty("Progress")]
        private int accountedAmount = 0;

        // Serialized so retries survive a save; changed only by the level handlers here.
        [JsonProperty]
        public int RetryCounter { get; protected set; }

        public override string QuestType => "UseSkillOnLevel";

        public override int TargetAmount => _target;

        public override int Progress => accountedAmount;

        public override int PossibleProgress
        { 
            get
            {
                // Pending activations count only below target, e.g. target 3, saved 1, pending 4
                // gives 5.
                if (accountedAmount < _target)
                {
                    return accountedAmount + unaccountedAmount;
                }
                    
                return accountedAmount;
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            eventManager = Game.Scripts.Events.EventManager.Instance;

            eventManager.OnLevelClosed += LevelClosed;
            eventManager.OnLevelFinished += LevelFinished;
            unaccountedAmount = 0;

            Game.Scripts.Events.EventManager.Instance.OnSkillActivated += SkillActivated;
        }

        public override void OnStop()
        {
            base.OnStop();

            eventManager.OnLevelClosed -= LevelClosed;
            eventManager.OnLevelFinished -= LevelFinished;

            Game.Scripts.Events.EventManager.Instance.OnSkillActivated -= SkillActivated;
        }

        // Counts every level close; only a level finish resets it.
        private void LevelClosed()
        {
            RetryCounter++;
        }

        private void LevelFinished(object sender, Game.Scripts.Events.LevelFinishedEventArgs args)
        {
            // Commits pending activations, whatever the outcome of the level.
            accountedAmount += unaccountedAmount;
            unaccountedAmount = 0;
            RetryCounter = 0;
            TrackQuest();
        }

        private void SkillActivated(Cluster skillCluster)
        {
            // Only regular skill clusters count; every other provider type is ignored.
            if (skillCluster.ProviderType == ClusterProviderType.RegularSkill)
            {
                unaccountedAmount++;
                TrackQuest();
            }
        }
    }
}
