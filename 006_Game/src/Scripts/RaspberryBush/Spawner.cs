/*
 * Gathers spawn settings through write-only properties. Init packs them into a RussianDollSpawner,
 * and each Spawn call adds to that spawner's queue. The settings must be set before Init, which
 * copies the spawn points into a new array and turns the delay back into a Time. Changes to
 * points, delay or speed made after Init do not reach the spawner. The spawnCount field is read
 * again on every Spawn, though, so a later SpawnCount still changes how much each hit queues,
 * while NumOfSpawn keeps the value it had at Init.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Ixtarex.Engine;

namespace Game.Scripts.RaspberryBush
{
    public class Spawner
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Ixtarex.Engine.GameObject> spawnPoints;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string tileTagToSpawn;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int spawnCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float flyerDelay;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float flyerSpeed;

        public List<GameObject> SpawnPoints
        {
            set { spawnPoints = value; }
        }

        /// <summary>
        /// True when no spawn point is set.
        /// </summary>
        public bool HasNoSpawnPoints => spawnPoints == null || spawnPoints.Count == 0;

        public string TileTagToSpawn
        {
            set { tileTagToSpawn = value; }
        }

        public int SpawnCount
        {
            set { spawnCount = value; }
        }

        public Ixtarex.Engine.Time FlyerDelay
        {
            // Keeps the delay as float seconds. For example, a half-second Time is kept as 0.5f
            // and rebuilt with Time.FromSeconds in Init.
            set { flyerDelay = (float) value.Seconds; }
        }

        public float FlyerSpeed
        {
            set { flyerSpeed = value; }
        }

        private RussianDollSpawner russianDollSpawner;

        public void Init()
        {
            russianDollSpawner = new RussianDollSpawner
            {
                NumOfSpawn = spawnCount,
                FlyerStartPoints = spawnPoints?.ToArray(),
                WaitBeforeFly = Ixtarex.Engine.Time.FromSeconds(flyerDelay),
                FlyerSpeed = flyerSpeed,
            };
        }

        /// <summary>
        /// Queues the spawn count of content, which the board spawns move by move.
        /// </summary>
        public void Spawn()
        {
            // Needs Init to have run, because russianDollSpawner is only assigned there.
            russianDollSpawner.AddToSpawnQueue(spawnCount);
        }

        private void LogErrorCreateItemToSpawnData()
        {
        }
    }
}
