using Game.Levels;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Keeps the level whose metadata the board reads: the level manager's current level, once
    /// targeted.
    /// </summary>
    public static class LevelMetadataManager
    {
        /// <summary>
        /// The running level manager; null while the game has none.
        /// </summary>
        public static LevelManager ASAS => GameApplication.Instance?.FindSystem<LevelManager>();

        public static LevelInfo TargetLevel { get; private set; }

        public static void Target(LevelInfo level)
        {
            TargetLevel = level;
        }
    }
}
