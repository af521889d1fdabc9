using System;
using Game.Components;
using Game.Scripts.Events;
using UserInterface.Tutorials;

namespace Game.Levels
{
    public partial class LevelManager
    {
        /// <summary>
        /// When a level has finished: while active it follows the event manager's WhenLevelFinished.
        /// </summary>
        public class LevelEndTutorialCondition : TutorialCondition
        {
            IDisposable levelFinished;

            protected override void RegisterEvents()
            {
                levelFinished = Find.First<EventManager>().WhenLevelFinished.Subscribe(args => InvokeCallback());
            }

            protected override void UnregisterEvents()
            {
                levelFinished.Dispose();
            }
        }
    }
}
