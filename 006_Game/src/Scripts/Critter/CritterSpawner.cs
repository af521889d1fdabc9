/*
 * Spawns critters on a level through Level.TrySpawnCritterOnTile. OnStart caches and checks its
 * own Tile, finds the first Level and subscribes to its start and end events. At level start it
 * tries a spawn on its own tile. At level end it draws random tiles without a critter, skipping
 * unsuitable ones, until one spawn succeeds or no candidates remain.
 */
using System;
using System.Collections.Generic;
using Game.Scripts.TapLogic;
using Game.Scripts.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.Critter
{
    [Ixtarex.Engine.Component("Scripts/CritterSpawner", false)]
    public class CritterSpawner : Component, IFastAccess
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int critterToSpawnEachTurn;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int numberOfTurnsForSpawning;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string critterTemplateName;

        #region Properties
        public int CritterToSpawnEachTurn
        {
            set => critterToSpawnEachTurn = value;
        }
        
        public int NumberOfTurnsForSpawning
        {
            set => numberOfTurnsForSpawning = value;
        }
        
        public string CritterTemplateName
        {
            set => critterTemplateName = value;
        }
        #endregion
        private Tile spawnerTile;
        private Level level;
        private int currentNumberOfTurns;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;


        #region Methods
        public override void OnStart()
        {
            // Base
            base.OnStart();
            // Get Tile
            spawnerTile = GameObject.GetComponent<Tile>();
            // A missing Tile is reported here. OnSpawnerStarted looks the Tile up again instead of
            // using spawnerTile.
            Ensure.Instance.IsNotNull(spawnerTile, "Tile is missing from gameObject");
            // Get Level
            level = Game.Components.Find.First<Level>();
            // The level must already exist when this component starts, or these subscriptions
            // throw.
            level.OnLevelStarted += OnSpawnerStarted;
            level.OnLevelEnded += OnSpawnerEnded;
        }

        /// <summary>
        /// Being async void, the level event does not wait for the spawn to finish, and the
        /// crittersOnStage argument is not read.
        /// </summary>
        internal async void OnSpawnerStarted(int crittersOnStage)
        {
            var spawnTile = GameObject.GetComponent<Tile>();

            // The assert only fires on the null branch, which reports the missing tile; the spawn
            // call still follows.
            if (spawnTile == null)
                Ixtarex.Util.Assert.IsNotNull(spawnTile, "Spawner Tile is missing!", this);

            await level.TrySpawnCritterOnTile(spawnTile);
        }

        internal async void OnSpawnerEnded(int crittersOnStage)
        {
            // An empty result ends the method before any spawn attempt.
            var tilesWithoutCritters = level.GetTilesWithoutCritter();

            if (tilesWithoutCritters.Count == 0)
                return;

            Critter critter = null;

            // Each pass removes the drawn tile, so no tile is tried twice. For example, with 3
            // candidates where the first drawn is unwalkable, two remain for the next pass.
            while (critter == null && tilesWithoutCritters.Count > 0)
            {
                var randomIndex = new System.Random().Next(0, tilesWithoutCritters.Count);
                var selectedTile = tilesWithoutCritters[randomIndex];
                tilesWithoutCritters.RemoveAt(randomIndex);

                // Skips tiles with lower-layer decor or destructibles, unwalkable tiles and tiles
                // that already hold a critter.
                if (selectedTile.HasLowerLayerDecor || selectedTile.HasLowerLayerDestructible || !selectedTile.IsPathWalkable || selectedTile.HasCritter)
                    continue;

                // A null result means the spawn failed, so the loop keeps drawing.
                critter = await level.TrySpawnCritterOnTile(selectedTile);
            }
        }
        #endregion

        #region Constructor
        public CritterSpawner()
        {
        }
        #endregion
        #region IFastAccess
        void IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
            FastAccess.SetFastValue<CritterSpawner>(CritterSpawner.__FastAccessMap, this, token, level, value);
        }
        #endregion
    }
}
