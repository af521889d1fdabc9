/*
 * A collectable powerup that, on start, loads the item data named by TileTagToSpawn and takes its
 * spawn count from that data. Its collect value is computed only when TileBeingCollected is called
 * with the doll's own tile: 2 if that tile is frozen, otherwise 1.
 */
using Game.DataTables;
using Game.Scripts.Collectors;
using Game.Scripts.Powerups;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts
{
    public class RussianDoll : Powerup, ICollectable, IReleaseable
    {
        public bool ForceReleaseContentEnabled { set; private get; }
        
        public string TileTagToSpawn { set; private get; }
        
        public float FlyerSpeed { set; private get; }
        
        public Ixtarex.Engine.Time WaitBeforeFly { set; private get; }
        
        /// <summary>
        /// A value set here before start is replaced by the item data's Num in
        /// InitializeItemToSpawnData.
        /// </summary>
        public int NumOfSpawn { set { numOfSpawn = value; } }
        
        /// <summary>
        /// The value stays 0 until the doll's own tile is collected.
        /// </summary>
        /// <summary>
        /// The tag a level goal counts this collectable under, and how many of it the goal needs.
        /// </summary>
        public string CounterTag { get; set; }
        public int NumForWin { get; set; }

        public int CollectValue { get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private set; }
        public string Tag { get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private set; }
        
        private Level level;
        private Tile tile;
        
        private Game.DataTables.ItemDataTable ItemDataTable => Game.Components.Find.First<Game.DataTables.ItemDataTable>();
        
        private Game.DataTables.ItemData itemToSpawnData;
        
        private int numOfSpawn;
        
        private string TileTagName => TileTagToSpawn;
        
        private RussianDollSpawner spawner;
        

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void OnStart()
        {
            InitializeItemToSpawnData();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        protected override void OnStopPowerup()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void InitializeItemToSpawnData()
        {
            // The lookup key is the TileTagToSpawn name, so it must be set before start to an
            // entry of the item table. The table is found afresh on each access.
            itemToSpawnData = ItemDataTable.Items[TileTagName];
            numOfSpawn = itemToSpawnData.Num;
            level = Game.Components.Find.First<Level>();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CalculateCollectValue()
        {
            // A frozen tile counts double, e.g. collecting the doll from a frozen tile gives a
            // CollectValue of 2 instead of 1.
            CollectValue = tile.IsFrozen() ? 2 : 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TileBeingCollected(Tile tile)
        {
            // Calls for any other tile are ignored, so CollectValue changes only for the doll's
            // own tile.
            if (this.tile == tile)
            {
                CalculateCollectValue();
            }
        }
    }
}
