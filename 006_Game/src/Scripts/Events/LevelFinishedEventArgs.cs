using Game.Levels;
using Game.Rewards;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Game.Scripts.Events
{
    /// <summary>
    /// Payload sent when a level ends. It carries the outcome, the rewards, the moves left and an
    /// optional booster reminder.
    /// </summary>
    public partial class LevelFinishedEventArgs : EventArgs, ILevelFinishedEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LevelInfo levelInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool success;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IReadOnlyList<QuantifiedReward> rewards;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int remainingSteps;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BoosterReminderEventArgs boosterReminderEventArgs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool allLevelComplete;

        /// <summary>
        /// Each value is stored in its private field; the level and the outcome can be read back.
        /// </summary>
        public LevelInfo LevelInfo { get { return levelInfo; } set { levelInfo = value; } }

        public bool Success { get { return success; } set { success = value; } }

        public IReadOnlyList<QuantifiedReward> Rewards { set { rewards = value; } }

        public int RemainingSteps { set { remainingSteps = value; } }

        public BoosterReminderEventArgs BoosterReminderEventArgs { set { boosterReminderEventArgs = value; } }

        /// <summary>
        /// Set to mark that all levels count as complete.
        /// </summary>
        public bool AllLevelComplete { set { allLevelComplete = value; } }

        /// <summary>
        /// Whether the player revived in the level, which then costs no life.
        /// </summary>
        public bool HasRevived { get; set; }
    }
}
