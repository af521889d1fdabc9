/*
 * Holds the state for a tile target search: condition and collider lists, tiles already selected,
 * an optional tile filter and two tag dictionaries keyed by string, with StartSeek overloads that
 * start from a game object, a tile or nothing.
 */
using System;
using System.Collections.Generic;
using Game.DataTables;
using Game.Scripts.Conditions;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using Game.Components;

namespace Game.Scripts
{
    public class TargetSeeker
    {
        private Level level;
        private readonly List<TileCollectionCondition> tileCollectionConditions = new List<TileCollectionCondition>();
        private readonly List<BoxCollider2D> skillBlockerAreas = new List<BoxCollider2D>();
        private readonly List<Tile> alreadySelectedTiles = new List<Tile>();
        private Func<Tile, bool> filterFunc = null;
        /// <summary>
        /// Readonly, so only the constructor can change it after the initializer sets it to true.
        /// </summary>
        private readonly bool useBlockerAreas = true;
        private Dictionary<string, TargetSeekerTags> targetSeekerTags;
        private Dictionary<string, TargetSeekerGroupTags> targetSeekerGroupTags;
        /// <summary>
        /// Evaluated on every access through Find.First<Level>() rather than the level field, so it
        /// always reflects the current static instance.
        /// </summary>
        private World World => Find.First<Level>().World;

        public TargetSeeker(bool useBlockerAreas = true)
        {
            // Field initializers run before the constructor body, so this assignment replaces the
            // initial true; new TargetSeeker(false) leaves the field false.
            this.useBlockerAreas = useBlockerAreas;
        }

        internal void StartSeek(GameObject gameObject)
        {
        }

        internal void StartSeek(Tile tile)
        {
        }

        internal void StartSeek()
        {
        }

        internal void FilterFunc(Func<Tile, bool> filterFunc)
        {
        }
    }
}
