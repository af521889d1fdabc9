using Game.Components;

namespace Game.Scripts.Spawning
{
    /// <summary>
    /// The board's spawning points as a whole.
    /// </summary>
    public static class SpawningSystem
    {
        /// <summary>
        /// The spawning point used when none is named: the first one of the world; null when there is none.
        /// </summary>
        public static SpawningPoint defaultSpawningPoint
        {
            get => Find.First<SpawningPoint>();
        }
    }
}
