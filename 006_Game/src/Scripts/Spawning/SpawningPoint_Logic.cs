namespace Game.Scripts.Spawning
{
    public partial class SpawningPoint
    {
        /// <summary>
        /// Item types that carry health levels, shared by all spawning points.
        /// </summary>
        public static string[] ItemsWithHealth = { "hard_cloud", "ice_cube", "glass_pane", "ship_crate" };
    }
}
