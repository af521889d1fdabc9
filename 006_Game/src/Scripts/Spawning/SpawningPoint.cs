/*
 * Tracks which tiles sit inside a spawn area and which tile and special-item types that area
 * spawns. OnStart looks up the staged level, item table and dynamic special-item generator. Start
 * then hooks the collider's trigger events and the global cluster-collected event, and moves the
 * point to Active; OnStop detaches from tiles and events again. While initialized, tiles entering
 * or leaving the trigger are added to or removed from TilesInside. Each added tile's move events
 * are forwarded through OnTilePositionUpdated, and membership changes raise OnTilesInsideChanged.
 * CurrentState, exposed through IsBallAvailable and SetActiveTile, records whether the point waits
 * for a tile or holds one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Game.Components;
using Game.DataTables;
using static Game.Scripts.GameLogic;
using Game.Scripts.Stages;
using Game.Scripts.TileGenerators;
using Game.Utils;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game.Scripts.Spawning
{
    [Component("Scripts/Spawning/Spawning Point")]
    public partial class SpawningPoint : Component, IFastAccess
    {
        private const string kReferencesCategory = "References";
        private const string kSpawningCategory = "Spawning";

        /// <summary>
        /// Every setter in this class hands the new value to Notify; this collider's trigger events
        /// are what fill and empty TilesInside.
        /// </summary>
        [Category(kReferencesCategory)]
        public Collider2D Collider { set { field = value; Notify(value); } get; }

        /// <summary>
        /// The getter is private: other code reaches these types only through ShouldSpawn,
        /// TileGenerator and CopyTileTypesToSpawn.
        /// </summary>
        [Category(kSpawningCategory)]
        [AllowNull(false)]
        public List<TileSettings> TileTypesToSpawn { set { field = value; Notify(value); } private get; }        
        
        [Category(kSpawningCategory)]
        public Direction Direction { get { return direction; } set { direction = value; Notify(value); } }
        [Category(kSpawningCategory)]
        public float InitialForce { private get { return initialForce; } set { initialForce = value; Notify(value); } }

        /// <summary>
        /// Three independent special-item slots; ResetSpecialItemConditions clears HP1 on each one
        /// that is set.
        /// </summary>
        [Category(kSpawningCategory)]
        public SpecialItemSettings SpecialItemSpawning { private get; set { field = value; Notify(value); } }
        [Category(kSpawningCategory)]
        public SpecialItemSettings SpecialItemSpawning2 { private get; set { field = value; Notify(value); } }
        [Category(kSpawningCategory)]
        public SpecialItemSettings SpecialItemSpawning3 { private get; set { field = value; Notify(value); } }

        [Category(kSpawningCategory)]
        public bool ConsiderItemsInContainers { private get { return considerItemsInContainers; } set { considerItemsInContainers = value; Notify(value); } }


        /// <summary>
        /// Browsable(false) hides these delegates from property grids; they are assigned from code,
        /// not in the editor.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Func<string, int> TileTypeAmountRequiredToCollect { private get; set; }
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Func<string, int> TileTypeAmountOnBoard { private get; set; }
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Func<string, int?> TileTypeRequirementCalculator { private get; set; }

        /// <summary>
        /// A HashSet, so a tile reported as entering twice is held once and gets its move handlers
        /// attached once.
        /// </summary>
        public HashSet<Tile> TilesInside { get; } = new HashSet<Tile>();

        public bool IsFree { get; private set; }
        public bool IsGlobalSpawner { private get; set; }

        public event Action OnTilesInsideChanged;

        /// <summary>
        /// Raised when a tile inside the point moves.
        /// </summary>
        public event Action<Tile> OnTilePositionUpdated;

        /// <summary>
        /// Inactive until started; Active while it waits for tiles; TileEntered once a tile is
        /// inside it.
        /// </summary>
        public enum State
        {
            Inactive,
            Active,
            TileEntered
        }

        /// <summary>
        /// Changed by the trigger handlers and by SetActiveTile; Start sets it to Active and Stop
        /// sets it to Inactive.
        /// </summary>
        public State CurrentState { get; private set; }

        /// <summary>
        /// True between <see cref="Start"/> and <see cref="Stop"/>: trigger events count only then.
        /// </summary>
        private bool Initialized { get; set; }

        private bool limitedRotationUsedLimits;
        private Direction direction;
        private float initialForce;
        private bool considerItemsInContainers;
        private int specialItemSpawnDelay;
        private int specialItemMoveDelay;
        /// <summary>
        /// Resolved once in OnStart with Find.First; itemDataTable must be set before UseItemWithHP
        /// runs.
        /// </summary>
        private StagedLevel stagedLevel;
        private ItemDataTable itemDataTable;
        private DynamicSpecialItemGenerator dynamicSpecialItemGenerator;

        /// <summary>
        /// Puts newItem in the first slot holding the very same oldItem object (== compares
        /// references here), or appends newItem when no slot does, so the list holds newItem either
        /// way.
        /// </summary>
        private void ReplaceItemFromList(List<SpecialItemSettings> list, SpecialItemSettings oldItem, SpecialItemSettings newItem)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == oldItem)
                {
                    list[i] = newItem;
                    return;
                }
            }
            
            list.Add(newItem);
        }

        /// <summary>
        /// Finds the highest enabled HP level whose item tile id matches a tile now inside the
        /// point: levels are checked in ascending order and each later match overwrites usedHP.
        /// E.g. with HP1 and HP3 enabled and a level-3 tile inside, usedHP becomes 3.
        /// </summary>
        private void UseItemWithHP(SpecialItemSettings specialItem)
        {
            int usedHP = -1;
            foreach (var hp in specialItem.EnabledHPs)
            {
                int itemTileId = itemDataTable.GetTileId(specialItem.SpecialItemType, hp);                    
                foreach (Tile tile in TilesInside)
                {
                    if (tile.ID == itemTileId)
                    {
                        usedHP = hp;
                    }
                }
            }

            // usedHP stays -1 when no tile matched, and the settings are used unchanged.
            if (usedHP > 0)
            {
                // The clone takes the original's place in both rotation lists with the matched
                // level switched off, so the original object keeps its flags unchanged.
                var specialItemClone = new SpecialItemSettings(specialItem);
                specialItemClone.SetHPEnabled(usedHP, false);
                ReplaceItemFromList(SpecialItemRotation, specialItem, specialItemClone);
                ReplaceItemFromList(SpecialItemDynamicRotation, specialItem, specialItemClone);
                specialItem = specialItemClone;
            }

            // HP1 is set on the clone when one was made, otherwise on the settings passed in;
            // ResetSpecialItemConditions sets it back to false.
            specialItem.HP1 = true;
        }

        /// <summary>
        /// Replaces this point's list contents with the same TileSettings objects that sp holds, so
        /// both lists then share entries.
        /// </summary>
        public void CopyTileTypesToSpawn(SpawningPoint sp)
        {
            TileTypesToSpawn.Clear();

            foreach (var tile in sp.TileTypesToSpawn)
                TileTypesToSpawn.Add(tile);
        }
        private void ResetSpecialItemConditions()
        {
            // Unset slots are skipped.
            if (SpecialItemSpawning != null)
                SpecialItemSpawning.HP1 = false;

            if (SpecialItemSpawning2 != null)
                SpecialItemSpawning2.HP1 = false;

            if (SpecialItemSpawning3 != null)
                SpecialItemSpawning3.HP1 = false;
        }

        /// <summary>
        /// The lookups come before Start so they are in place once trigger and cluster events begin
        /// to arrive.
        /// </summary>
        public override void OnStart()
        {
            limitedRotationUsedLimits = true;
            stagedLevel = Find.First<StagedLevel>();
            itemDataTable = Find.First<ItemDataTable>();
            dynamicSpecialItemGenerator = Find.First<DynamicSpecialItemGenerator>();
            Start();
        }

        /// <summary>
        /// Listens to the collider's trigger: tiles entering and leaving it.
        /// </summary>
        private void Start()
        {
            // Without a collider the point still receives cluster events but never tracks tiles.
            if (Collider != null)
            {
                Collider.OnTriggerEnter2D += TriggerEntered;
                Collider.OnTriggerExit2D += TriggerExited;
            }
            Game.Scripts.Events.EventManager.Instance.OnClusterCollected += ClusterCollected;
            CurrentState = State.Active;
            // Set last, so the trigger handlers ignore calls until the subscriptions and the state
            // are in place.
            Initialized = true;
        }

        private void Stop()
        {
            // Cleared first so trigger calls arriving during teardown are ignored.
            Initialized = false;
            if (Collider != null)
            {
                Collider.OnTriggerEnter2D -= TriggerEntered;
                Collider.OnTriggerExit2D -= TriggerExited;
            }
            Game.Scripts.Events.EventManager.Instance.OnClusterCollected -= ClusterCollected;
            CurrentState = State.Inactive;
        }

        /// <summary>
        /// Only logs warnings; nothing is thrown and no state changes.
        /// </summary>
        private void Validate()
        {
            if (GetComponent<Collider2D>() == null)
            {
                Log.Warning(string.Format(
                    "{0} trigger should have Collider2D component attached to the game object",
                    Name));
            }

            if (TileTypesToSpawn.Count == 0)
            {
                Log.Warning(string.Format(
                    "{0} trigger should have at least one tile type in 'Tile Types To Spawn'",
                    Name));
            }
        }

        public override void OnStop()
        {
            // Detaches from every tracked tile before the set is cleared; otherwise those tiles
            // would keep calling Moved on this point.
            foreach (var tile in TilesInside)
            {
                tile.OnMoved -= Moved;
                tile.OnMovedInstantly -= Moved;
            }
            TilesInside.Clear();
            Stop();
        }

        private void TriggerEntered(Collider2D collider)
        {
            if (!Initialized)
                return;
            
            // Colliders without a Tile component are ignored.
            var tile = collider.GameObject.GetComponent<Tile>();
            if (tile != null)
            {
                if(CurrentState != State.Active)
                {
                    CurrentState = State.TileEntered;
                }
                AddTile(tile);
            }
        }

        private void TriggerExited(Collider2D collider)
        {
            if (!Initialized)
                return;

            var tile = collider.GameObject.GetComponent<Tile>();
            if (tile != null)
            {
                RemoveTile(tile);
                // The point returns to Active only when the last tile has left.
                if (this.TilesInside.Count == 0 && CurrentState == State.TileEntered)
                    CurrentState = State.Active;
            }
        }

        private void Moved(Tile tile)
        {
            // Reports moves only for tiles still in TilesInside.
            if (TilesInside.Contains(tile))
            {
                OnTilePositionUpdated?.Invoke(tile);
            }
        }

        public void AddTile(Tile tile)
        {
            // Add returns false for a tile already inside, so the handlers and the change event
            // fire only once per entry.
            if (TilesInside.Add(tile))
            {
                tile.OnMoved += Moved;
                // Removing before adding keeps Moved attached to OnMovedInstantly at most once.
                tile.OnMovedInstantly -= Moved;
                tile.OnMovedInstantly += Moved;
                OnTilesInsideChanged?.Invoke();
            }
        }

        private void RemoveTile(Tile tile)
        {
            // Only a tile actually in the set is unhooked and reported.
            if (TilesInside.Remove(tile))
            {
                tile.OnMoved -= Moved;
                tile.OnMovedInstantly -= Moved;
                OnTilesInsideChanged?.Invoke();
            }
        }

        /// <summary>
        /// A point spawns only with at least one tile type to spawn.
        /// </summary>
        public bool ShouldSpawn => TileTypesToSpawn.Count > 0;

        /// <summary>
        /// The tile types this point spawns, with their weights.
        /// </summary>
        public WeightedTileGenerator TileGenerator => new WeightedTileGenerator(TileTypesToSpawn.Select(item => item.WeightedType));

        /// <summary>
        /// A ball may be spawned while the point waits for a tile.
        /// </summary>
        public bool IsBallAvailable => CurrentState == State.Active;

        public event Action OnBallSpawned;

        /// <summary>
        /// Raised for each collected cluster; OnSpecialTileClusterCollected instead when it holds a powerup.
        /// </summary>
        public event Action<TapLogic.Cluster> OnClusterCollected;

        public event Action<TapLogic.Cluster> OnSpecialTileClusterCollected;

        /// <summary>
        /// Marks the point as waiting for a tile again (true), or as holding the ball just spawned at it (false).
        /// </summary>
        public void SetActiveTile(bool active)
        {
            // E.g. SetActiveTile(false) moves the point to TileEntered and raises OnBallSpawned,
            // while SetActiveTile(true) only moves it to Active.
            CurrentState = active ? State.Active : State.TileEntered;
            if (!active)
                OnBallSpawned?.Invoke();
        }

        private void ClusterCollected(TapLogic.Cluster cluster)
        {
            if (cluster.TilesInCluster.Any(tile => tile.IsPowerup))
                OnSpecialTileClusterCollected?.Invoke(cluster);
            else
                OnClusterCollected?.Invoke(cluster);
        }

        /// <summary>
        /// The special items this point takes turns spawning, and those it spawns as the board changes.
        /// </summary>
        private List<SpecialItemSettings> SpecialItemRotation { get; } = new List<SpecialItemSettings>();

        /// <summary>
        /// Filled through ReplaceItemFromList in UseItemWithHP.
        /// </summary>
        private List<SpecialItemSettings> SpecialItemDynamicRotation { get; } = new List<SpecialItemSettings>();

        /// <summary>
        /// The level the point spawns in.
        /// </summary>
        public Level Level => Find.First<Level>();

        /// <summary>
        /// How many balls the point still spawns downward.
        /// </summary>
        public int RemainingDownwardBallCount { get; set; }
    }
}
