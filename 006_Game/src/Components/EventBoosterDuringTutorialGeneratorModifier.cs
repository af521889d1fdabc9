/*
 * Booster modifier that, while a tutorial blocks game moves during the degrading win streak event,
 * copies its own configured delay into the shared BoosterSettings.EventTriggerDelayMS.
 */
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Components
{
    [Ixtarex.Engine.Component("Components/DuringTutorialEventBoosterGeneratorModifier", false)]
    public class EventBoosterDuringTutorialGeneratorModifier : BoosterGeneratorModifier
    {
        private int eventTriggerDelayMS;

        private bool IsTutorialBlockingBoosterGenerate => Game.TutorialManager.IsBlockingGameMoves;

        private bool IsEventRunningOnCurrentLevel => Find.First<EventManager>().IsEventActive<DegradingWinStreakEvent>();
        /// <summary>
        /// Resolved through Game.Settings on each access rather than cached.
        /// </summary>
        private BoosterSettings BoosterSettings => Game.Settings;

        public int EventTriggerDelayMS
        {
            set => eventTriggerDelayMS = value;
        }

        protected override void Modify()
        {
            // Writes to the shared settings object, so every later reader of EventTriggerDelayMS
            // sees this value.
            BoosterSettings.EventTriggerDelayMS = eventTriggerDelayMS;
        }

        protected override bool CanModify()
        {
            // Both conditions are needed; if either the tutorial block or the active event is
            // missing, the modification is not permitted.
            return IsTutorialBlockingBoosterGenerate && IsEventRunningOnCurrentLevel;
        }
    }
}
