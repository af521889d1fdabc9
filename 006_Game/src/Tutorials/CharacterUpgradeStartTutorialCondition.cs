using Game.Components;
using Game.Scripts.Events;
using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When the character page is first opened: while active it listens to the event manager's
    /// OnShowCharacterProgress, raised when the character's progress (its page) is shown.
    /// </summary>
    public class CharacterUpgradeStartTutorialCondition : TutorialCondition
    {
        protected override void RegisterEvents()
        {
            Find.First<EventManager>().OnShowCharacterProgress += InvokeCallback;
        }

        protected override void UnregisterEvents()
        {
            Find.First<EventManager>().OnShowCharacterProgress -= InvokeCallback;
        }
    }
}
