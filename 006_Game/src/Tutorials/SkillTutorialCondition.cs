using Game.Components;
using Game.Scripts.Events;
using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When a character skill is to be shown: while active it listens to the event manager's
    /// OnSkillActivated, which a character's skill raises when the player uses it.
    /// </summary>
    public class SkillTutorialCondition : TutorialCondition
    {
        protected override void RegisterEvents()
        {
            Find.First<EventManager>().OnSkillActivated += OnSkillActivated;
        }

        protected override void UnregisterEvents()
        {
            Find.First<EventManager>().OnSkillActivated -= OnSkillActivated;
        }

        void OnSkillActivated(Game.Scripts.TapLogic.Cluster cluster) => InvokeCallback();
    }
}
