using Game.Components;
using Game.Scripts.Events;
using UserInterface.Tutorials;

namespace Game.Levels
{
    public partial class LevelManager
    {
        /// <summary>
        /// When a level has started: while active it listens to the event manager's OnLevelStarted.
        /// </summary>
        public class LevelStartTutorialCondition : TutorialCondition
        {
            protected override void RegisterEvents()
            {
                Find.First<EventManager>().OnLevelStarted += InvokeCallback;
            }

            protected override void UnregisterEvents()
            {
                Find.First<EventManager>().OnLevelStarted -= InvokeCallback;
            }
        }
    }
}
