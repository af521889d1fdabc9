using System;
using System.Reactive.Linq;
using Game.Components;
using Game.Levels;

namespace Game.Scripts.Events
{
    /// <summary>
    /// The level events the side event listens to: an event (time-limited) level ended, and a
    /// level starting (its scene loaded).
    /// </summary>
    public static class GameEvents
    {
        public static IObservable<LevelFinishedEventArgs> TLELevelEnded =>
            EventManager.Instance.WhenLevelFinished.Where(args => args.LevelInfo.Type == LevelType.TimeLimited);

        public static IObservable<SceneLoadEventArgs> LevelStarting => Find.First<LevelManager>().WheneSceneLoaded;
    }
}
