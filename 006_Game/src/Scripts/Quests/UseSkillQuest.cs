/*
 * Counts activations of RegularSkill clusters toward the data's Amount. They are held as pending
 * during a level and moved into the saved UsedAmount on any level finish. New activations are
 * counted only while UsedAmount is below target, but that check uses the saved value, so one level
 * can still push past target. For example, target 3 and saved 2 with two activations gives
 * UsedAmount 4, and ProgressClamped shows 3.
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
    [Component("Scripts/Quests/UseSkillQuest", true)]
	[DutyCycleAccessible(false)]
    [MakeFast(false, false, true, RPCLevel.NoRPC, false)]    
	[ExplicitFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{}, false)]
	[DependentFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{})]
    public class UseSkillQuest : Quest
    {
        /// <summary>
        /// The amount to reach, from the quest's data.
        /// </summary>
        private int _target => ((UseSkillQuestData)QuestData).Amount;

        public UseSkillQuest(string characterId, string questId)
            : base(characterId, questId)
        {
        }

        // Activations since the last level finish, not yet in UsedAmount.
        private int unaccountedAmount = 0;

        public override string QuestType => "UseSkill";

        public override int TargetAmount => _target;

        public override int Progress => UsedAmount;

        public override int PossibleProgress
        { 
            get
            {
                // Pending activations count only below target, e.g. target 3, used 1, pending 1
                // gives 2.
                if (UsedAmount < _target)
                {
                    return UsedAmount + unaccountedAmount;
                }
                    
                return UsedAmount;
            }
        }

        [JsonProperty("Progress")]
        public int UsedAmount { get; set; }

        public override void OnStart()
        {
            base.OnStart();

            Game.Scripts.Events.EventManager.Instance.OnLevelFinished += LevelFinished;
            unaccountedAmount = 0;

            Game.Scripts.Events.EventManager.Instance.OnSkillActivated += SkillActivated;
        }

        public override void OnStop()
        {
            base.OnStop();

            Game.Scripts.Events.EventManager.Instance.OnLevelFinished -= LevelFinished;

            Game.Scripts.Events.EventManager.Instance.OnSkillActivated -= SkillActivated;
        }

        private void SkillActivated(Cluster cluster)
        {
            // The target check uses only saved progress, not pending, so activations keep counting
            // all through a level that started below target.
            if (cluster.ProviderType == ClusterProviderType.RegularSkill && UsedAmount < _target)
            {
                unaccountedAmount++;

                TrackQuest();
            }
        }

        private void LevelFinished(object sender, Game.Scripts.Events.LevelFinishedEventArgs args)
        {
            // Runs on any level finish, without checking for success.
            UsedAmount += unaccountedAmount;
            unaccountedAmount = 0;

            TrackQuest();
        }
    }
}
