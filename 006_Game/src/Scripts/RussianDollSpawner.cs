/*
 * Thin front over the CollectibleSpawnHandler found in the scene. SpawnContent spawns free content
 * and then the waiting spawns, and AddToSpawnQueue forwards a count to the handler's queue. Each
 * call looks the handler up again with Find.First.
 */
using Game.Components;
using Game.DataTables;
using Game.Scripts.Powerups;
using Game.Scripts.Spawning;
using Ixtarex.Engine;


namespace Game.Scripts
{
    public class RussianDollSpawner
    {
        public int NumOfSpawn { private get; set; }

        public ItemData ItemToSpawnData { private get; set; }

        public GameObject[] FlyerStartPoints { private get; set; }

        public Time WaitBeforeFly { private get; set; }

        public float FlyerSpeed { private get; set; }

        private Level Level => Find.First<Level>();

        private Game.Scripts.Stages.StagedLevel StagedLevel => Find.First<Game.Scripts.Stages.StagedLevel>();

        private CollectibleSpawnHandler CollectibleSpawnHandler => Find.First<CollectibleSpawnHandler>();

        private World World => GameApplication.Instance.World;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SpawnContent()
        {
            CollectibleSpawnHandler.SpawnFreeContent();
            CollectibleSpawnHandler.SpawnOnWaiting();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddToSpawnQueue(int count)
        {
            // The count is passed through unchanged. Any checks on it are up to the handler.
            CollectibleSpawnHandler.AddToSpawnQueue(count);
        }
    }
}
