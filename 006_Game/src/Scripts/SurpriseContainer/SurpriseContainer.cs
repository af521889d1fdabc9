/*
 * A component tied to an animated destructible item. It reacts to that item's health reaching zero
 * through OnDestructibleHealthReachedZero, and OnStop removes that handler again. TileTypes holds
 * the configured tag-and-count pairs for the surprises, and FlyerSpeed and WaitBeforeFly hold
 * timing values.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using Game.Scripts.Destructible;
using Game.Scripts.Spawning;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Vector3 = System.Numerics.Vector3;
using Game.DataTables;
using Random = System.Random;

namespace Game.Scripts.SurpriseContainer
{
    [Component("Scripts/SurpriseContainer", false)]
    public class SurpriseContainer : Component
    {
        private AnimChangingDestructibleItem destructible;


        /// <summary>
        /// Starts as an empty list, so an unconfigured container reads no entries rather than null.
        /// </summary>
        [AllowNull(false)]
        public List<SurpriseSettings> TileTypes
        {
            private get;
            set;
        } = new List<SurpriseSettings>();

        public float FlyerSpeed
        {
            private get;
            set;
        }

        public float WaitBeforeFly
        {
            private get;
            set;
        }


        public override void OnStart()
        {
        }

        public override void OnStop()
        {
            // Skips the unsubscribe when no destructible was assigned. Removing a handler that was
            // never added has no effect on a C# event.
            if (destructible != null)
            {
                destructible.OnHealthReachedZero -= OnDestructibleHealthReachedZero;
            }
        }

        private void OnDestructibleHealthReachedZero()
        {
        }

        private void SpawnSurprises()
        {
        }

        private void AddToSpawnQueue(int count, ItemData itemToSpawnData)
        {
        }

        /// <summary>
        /// One entry per surprise kind. The tile type is picked from the Tags choice list and
        /// paired with a count. The getters are private, so other classes can set these values but
        /// not read them.
        /// </summary>
        public class SurpriseSettings
        {
            [Choice("Tags")]
            public string TileType { private get; set; }
            public int Count { private get; set; }

            private Dictionary<string, string> Tags { get; }
        }
    }
}
