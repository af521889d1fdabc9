/*
 * Booster modifier for the degrading win streak event. Modify locks the configured
 * BoosterGenerator on the first BoosterManager. When that event is active and a character template
 * name is set, Modify also points the manager's event boosters at that template. CanModify always
 * allows the change.
 */
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Components
{
    [Ixtarex.Engine.Component("Components/DegradingWinStreakEventBoosterGeneratorModifier", false)]
    public class DegradingWinStreakEventBoosterGeneratorModifier : BoosterGeneratorModifier
    {
        private BoosterGenerator boosterGenerator;
        private string eventCharacterTemplateName;

        private bool IsEventRunningOnCurrentLevel => Find.First<EventManager>().IsEventActive<DegradingWinStreakEvent>();

        /// <summary>
        /// Null and empty both count as not configured, so the manager's template name is left as
        /// it was.
        /// </summary>
        private bool IsEventCharacterTemplateNameConfigured => string.IsNullOrEmpty(eventCharacterTemplateName) == false;

        public BoosterGenerator BoosterGenerator
        {
            set => boosterGenerator = value;
        }

        public string EventCharacterTemplateName
        {
            set => eventCharacterTemplateName = value;
        }

        protected override void Modify()
        {
            BoosterManager boosterManager = Find.First<BoosterManager>();

            // The lock is applied whether or not the event is running; only the template override
            // depends on the event.
            boosterManager.Lock<BoosterGenerator>(boosterGenerator);

            // Both checks must pass; for example, an active event with an empty template name
            // skips the assignment.
            if (IsEventRunningOnCurrentLevel && IsEventCharacterTemplateNameConfigured)
            {
                boosterManager.EventBoosterTemplatesName = eventCharacterTemplateName;
            }
        }

        protected override bool CanModify()
        {
            return true;
        }
    }
}
