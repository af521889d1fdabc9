using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Counts the time played on levels: each frame of running gameplay adds its time, and the
    /// time is booked to the level played; while gameplay is paused the count restarts.
    /// </summary>
    public class PuzzleTimer
    {
        private static readonly PuzzleTimer instance = new PuzzleTimer();

        private float pendingSeconds;

        /// <summary>
        /// Seconds played, by level name.
        /// </summary>
        private static readonly Dictionary<string, float> SecondsByLevel = new Dictionary<string, float>();

        /// <summary>
        /// Adds this frame's time to the time not yet booked.
        /// </summary>
        public static PuzzleTimer SecondsPassed()
        {
            instance.pendingSeconds += Time.DeltaTime;
            return instance;
        }

        /// <summary>
        /// Drops the time not yet booked.
        /// </summary>
        public static void ResetTimer()
        {
            instance.pendingSeconds = 0f;
        }

        /// <summary>
        /// Books the time not yet booked to the level.
        /// </summary>
        public void UpdateHourlyTimer(string levelName)
        {
            float seconds;
            SecondsByLevel.TryGetValue(levelName, out seconds);
            SecondsByLevel[levelName] = seconds + pendingSeconds;
            pendingSeconds = 0f;
        }
    }
}
