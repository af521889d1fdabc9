/*
 * Counts won levels toward the quest data's Amount. Each successful LevelFinished adds one to
 * WinAmount at once, with no pending stage. Because of that, PossibleProgress falls back to the
 * base and always equals Progress. OnStart subscribes to the finish event and OnStop unsubscribes.
 */
using Game.DataTables.Quests;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game.Scripts.Quests
{
    [Component("Scripts/Quests/WinLevelsUsingCharacterQuest", true)]
	[DutyCycleAccessible(false)]
    [MakeFast(false, false, true, RPCLevel.NoRPC, false)]    
	[ExplicitFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{}, false)]
	[DependentFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{})]
    public class WinLevelsUsingCharacterQuest : Quest
    {
        /// <summary>
        /// The amount to reach, from the quest's data.
        /// </summary>
        private int _target => ((WinLevelsUsingCharacterQuestData)QuestData).Amount;

        public WinLevelsUsingCharacterQuest(string characterId, string questId)
            : base(characterId, questId)
        {
        }

        public override string QuestType => "WinWithCharacter";

        public override int TargetAmount => _target;

        public override int Progress => WinAmount;

        // Serialized under "Progress", the same key the other quests use.
        [JsonProperty("Progress")]
        public int WinAmount { get; set; }

        public override void OnStart()
        {
            base.OnStart();

            Game.Scripts.Events.EventManager.Instance.OnLevelFinished += LevelFinished;
        }

        public override void OnStop()
        {
            base.OnStop();

            Game.Scripts.Events.EventManager.Instance.OnLevelFinished -= LevelFinished;
        }

        private void LevelFinished(object sender, Game.Scripts.Events.LevelFinishedEventArgs args)
        {
            // Only won levels count; other finishes leave the count unchanged and
            // raise no notification.
            if (args.Success)
            {
                // Saved progress changes at once, so there is nothing left to commit later.
                WinAmount++;
                TrackQuest();
            }
        }
    }
}
