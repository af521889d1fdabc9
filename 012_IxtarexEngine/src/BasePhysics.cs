/*
 * Base for physics components: it stores the game's layer list and collision matrix, and
 * CollectLayerNames turns the layer list into cached layer names. The names are read through
 * Layers, LayersDict and LayersCount, and stay empty or null until CollectLayerNames has run once.
 * Engine code can set the matrix by token through SetFastValue.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
    public abstract class BasePhysics : Component, IFastAccess
    {
        /// <summary>
        /// Static, so one value is shared by every physics component; it can only be set here.
        /// </summary>
        static bool physicsMultithreaded;
        /// <summary>
        /// Raw layer strings. CollectLayerNames reads them, so they must be set before it runs.
        /// </summary>
        internal List<string> gameLayers;
        CollisionMatrix collisionMatrix;

        public static bool PhysicsMultithreaded
        {
            set
            {
                physicsMultithreaded = value;
            }
        }

        public virtual void UpdatePhysics(float dt)
        {
        }

        public virtual void UpdateVisualDebugger()
        {
        }

        public List<string> GameLayers
        {
            set
            {
                gameLayers = value;
            }
        }

        internal List<string> layer_names;
        internal Dictionary<string, string> layer_names_dict;
        internal void CollectLayerNames()
        {
            // Runs only once: after the first call, later GameLayers values never reach the cached
            // names. A null gameLayers makes the LINQ calls throw.
            if (layer_names == null)
            {
                // Keeps only entries ending in an underscore and digits, then strips that suffix:
                // "Player_3" gives "Player", and "Ground" is dropped.
                layer_names =
                    gameLayers
                    .Where(s => new Regex("_[0-9]+$").IsMatch(s))
                    .Select(s => new Regex("(.*)_[0-9]+$").Match(s).Groups[1].Value).ToList();

                // Keys are the stripped names and values the full strings, so "Player" maps to
                // "Player_3". Two entries with the same stripped name, such as "Enemy_1" and
                // "Enemy_2", make ToDictionary throw.
                layer_names_dict =
                    gameLayers
                    .Where(s => new Regex("_[0-9]+$").IsMatch(s))
                    .ToDictionary(s => { var m = new Regex("(.*)_[0-9]+$").Match(s).Groups[1].Value; return m; });
            }
        }

        public CollisionMatrix CollisionMatrix
        {
            set
            {
                collisionMatrix = value;
            }
        }

        public IEnumerable<string> Layers
        {
            get
            {
                // Null until CollectLayerNames has run.
                return layer_names;
            }
        }

        public Dictionary<string, string> LayersDict
        {
            get
            {
                return layer_names_dict;
            }
        }

        public int LayersCount
        {
            get
            {
                // Reports 0 before collection instead of throwing.
                return layer_names != null ? layer_names.Count : 0;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Only token 0, the collision matrix, is handled; level is ignored and other tokens do
        /// nothing.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0:
                    CollisionMatrix = (CollisionMatrix)value;
                    break;
            }
        }
    }
}
