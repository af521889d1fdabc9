using Game.DataTables;
using Game.Scripts.Spawning;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Sets a level's board going from its data: a falling board is filled by its spawner, a static
    /// board is laid out once and spawns nothing more.
    /// </summary>
    public static class BoardInitializer
    {
        public static void InitializeFallingBoard(TileSpawner spawner, LevelData data)
        {
            spawner.Enabled = true;
        }

        public static void InitializeStaticBoard(TileSpawner spawner, LevelData data)
        {
            spawner.Enabled = false;
        }

        /// <summary>
        /// A new tile at the world position, in the running world, with the material a tile is drawn
        /// with; null when there is no world.
        /// </summary>
        public static Tile TryInitializeTile(Vector3 position)
        {
            World world = GameApplication.Instance?.World;
            if (world == null)
                return null;

            var tileObject = new GameObject(world, "Tile");
            tileObject.WorldPosition = position;
            tileObject.AddComponent<MaterialComponent>();
            return tileObject.AddComponent<Tile>();
        }
    }
}
