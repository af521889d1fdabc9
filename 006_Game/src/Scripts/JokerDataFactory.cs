/*
 * Static accessors for the spawning system's default spawning point and the first ItemDataTable
 * that the component lookup finds, read again on each access.
 */
using Game.DataTables;
using Game.Scripts.Spawning;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;

namespace Game.Scripts
{
    public static class JokerDataFactory
    {
        public static SpawningPoint SpawningPoint
        {
            get => SpawningSystem.defaultSpawningPoint;
        }

        private static ItemDataTable ItemDataTable
        {
            get => Game.Components.Find.First<ItemDataTable>();
        }
    }
}
