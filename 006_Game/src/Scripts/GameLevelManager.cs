using Game.Components;
using Game.Scripts.Stages;

namespace Game.Scripts
{
    /// <summary>
    /// The level being played.
    /// </summary>
    public static class GameLevelManager
    {
        /// <summary>
        /// The running level's stages.
        /// </summary>
        public static StagedLevel MainLevel => Find.First<StagedLevel>();
    }
}
