using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using Game.Scripts.Events;
using Game.SaveData;
using Ixtarex.Aspects;
using System;
using System.Reactive.Subjects;
using Ixtarex.Logs;

namespace Game.Levels
{
    public partial class LevelLine
    {
        public LevelType LevelType { get; }

        /// <summary>
        /// The line's name: its level type's, or the one it is loaded under (an event's line
        /// carries its content pack's name).
        /// </summary>
        public string Name { get; }
        public IReadOnlyList<LevelData> Levels { get; }

        private readonly PlayerSaveData saveData;
        private readonly Subject<int> levelsCompletedChanged = new Subject<int>();
        private readonly Subject<LevelLine> whenChanged = new Subject<LevelLine>();
        private int currentLevel;

        public int LevelsCompleted 
        {
            set
            {
                // Recorded in the save, which GetProgress reads. Subscribers are notified only
                // when current; a plain Subject does not replay values to later ones.
                saveData.LevelsCompleted[LevelType] = value;
                levelsCompletedChanged.OnNext(value);
            }
        }
        public int NextLevelIndex => GetNextNotCompletedLevelIndex();
        public int LastLevelIndex => GetLastUnlockedLevelIndex();
        public IObservable<int> LevelsCompletedChanged => levelsCompletedChanged;

        /// <summary>
        /// The line's current level, counted from 1; it starts at the first level not completed.
        /// Setting it notifies WhenChanged.
        /// </summary>
        public int CurrentLevel
        {
            get => currentLevel;
            set
            {
                currentLevel = value;
                whenChanged.OnNext(this);
            }
        }

        public int LevelCount => Levels.Count;

        /// <summary>
        /// The current level's info; null when the line holds no level at CurrentLevel.
        /// </summary>
        public LevelInfo CurrentInfo => CurrentLevel >= 1 && CurrentLevel <= Levels.Count
            ? new LevelInfo(Levels[CurrentLevel - 1], Levels[CurrentLevel - 1].TopScene, LevelType, CurrentLevel)
            : null;

        /// <summary>
        /// Whether the player may play the current level: a completed one or the next.
        /// </summary>
        public bool IsCurrentLevelUnlocked => CurrentLevel >= 1 && CurrentLevel - 1 <= LastLevelIndex;
        public IObservable<LevelLine> WhenChanged => whenChanged;

        public LevelLine(LevelType levelType, IEnumerable<LevelData> levels, PlayerSaveData saveData, string name = null)
        {
            LevelType = levelType;
            Name = name ?? levelType.ToString();
            // Copied, so order and count stay fixed if the source changes.
            Levels = levels.ToList();
            this.saveData = saveData;
            LevelsCompleted = GetProgress(levelType);
            currentLevel = NextLevelIndex + 1;

            Log.LogWarning("LevelLine", $@"
            Completed: {GetProgress(levelType)}
            NextLevelIndex: {NextLevelIndex}
            LastLevelIndex: {LastLevelIndex}");
        }

        /// <summary>
        /// The number of levels of this type that the save counts as completed.
        /// </summary>
        private int GetProgress(LevelType levelType)
        {
            return saveData.LevelsCompleted.TryGetValue(levelType, out var completed) ? (int)completed : 0;
        }

        /// <summary>
        /// Levels are played in order: the first one not completed follows the completed ones. With
        /// every level completed, the line stays on its last level.
        /// </summary>
        private int GetNextNotCompletedLevelIndex()
        {
            return Math.Min(GetProgress(LevelType), Levels.Count - 1);
        }

        /// <summary>
        /// Only the completed levels and the next one are unlocked.
        /// </summary>
        private int GetLastUnlockedLevelIndex()
        {
            return GetNextNotCompletedLevelIndex();
        }

        public void LevelFinished(LevelFinishedEventArgs args)
        {
            if (args.LevelInfo.Type == LevelType && args.Success && args.LevelInfo.Number > GetProgress(LevelType))
            {
                // Only first-time wins of this type count; numbers count from 1, so winning
                // level 5 reports 5.
                LevelsCompleted = args.LevelInfo.Number;
                CurrentLevel = NextLevelIndex + 1;
            }
        }

        /// <summary>
        /// The current level's index in Levels, counted from 0.
        /// </summary>
        public int CurrentLevelIndex => CurrentLevel - 1;
    }
}
