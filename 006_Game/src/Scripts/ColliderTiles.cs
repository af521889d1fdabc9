/*
 * Tracks which tiles each collider touches. The first CollidingTiles call for a collider creates
 * its set and subscribes to its trigger and collision events, which then add and remove tiles;
 * contacts made before that call are missed.
 */
namespace Game.Scripts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Ixtarex.Engine;

    /// <summary>
    /// The tiles a collider touches, followed through its trigger and collision events from the
    /// first time they are asked for.
    /// </summary>
    public static class ColliderTiles
    {
        /// <summary>
        /// ConditionalWeakTable keeps each set only while its collider is otherwise reachable.
        /// </summary>
        private static readonly ConditionalWeakTable<Collider2D, HashSet<Tile>> touching = new ConditionalWeakTable<Collider2D, HashSet<Tile>>();

        public static IEnumerable<Tile> CollidingTiles(this Collider2D collider)
        {
            // GetValue runs Follow only on a collider's first lookup; later calls return the same
            // live set.
            return touching.GetValue(collider, Follow);
        }

        private static HashSet<Tile> Follow(Collider2D collider)
        {
            var tiles = new HashSet<Tile>();
            collider.OnTriggerEnter2D += other => Add(tiles, other);
            collider.OnTriggerExit2D += other => Remove(tiles, other);
            collider.OnCollisionEnter2D += data => Add(tiles, data.incomingCollider);
            collider.OnCollisionExit2D += data => Remove(tiles, data.incomingCollider);
            return tiles;
        }

        private static void Add(HashSet<Tile> tiles, Collider2D other)
        {
            // The tile may be on the other collider's object or a parent; colliders without one
            // are ignored.
            var tile = other?.GameObject?.GetComponentInParent<Tile>();
            if (tile != null)
                tiles.Add(tile);
        }

        private static void Remove(HashSet<Tile> tiles, Collider2D other)
        {
            var tile = other?.GameObject?.GetComponentInParent<Tile>();
            if (tile != null)
                tiles.Remove(tile);
        }
    }
}
