namespace Game.Scripts.Spawning
{
    public partial class SpawningPoint
    {
        /// <summary>
        /// Item types that carry health levels, shared by all spawning points.
        /// </summary>
        public static string[] ItemsWithHealth = { "hard_cloud", "ice_cube", "glass_pane", "ship_crate" };

        /// <summary>
        /// Whether the point spawns powerups, special items and X items; the level end turns all
        /// three off.
        /// </summary>
        public ItemSpawning PowerUp { get; } = new ItemSpawning();

        public ItemSpawning SpecialItem { get; } = new ItemSpawning();

        public ItemSpawning XItem { get; } = new ItemSpawning();

        /// <summary>
        /// One kind of item the point spawns while Spawn is set.
        /// </summary>
        public class ItemSpawning
        {
            public bool Spawn { get; set; } = true;
        }
    }
}
