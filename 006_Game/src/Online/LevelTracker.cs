using System;
using Game.Scripts.Events;
using Ixtarex.Engine;

namespace Game.Online
{
    /// <summary>
    /// Follows the level of its group: the levels it finishes, as the event manager reports them.
    /// </summary>
    public class LevelTracker : Component
    {
        public IObservable<LevelFinishedEventArgs> LevelFinished => EventManager.Instance.WhenLevelFinished;
    }
}
