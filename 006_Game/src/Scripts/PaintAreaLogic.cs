/*
 * Links cluster collection to paint areas. Before a cluster is collected, each destructible tile
 * in it is tested against every paint area, and matching areas are colored and remembered per
 * affected tile in affectedAreas. When one of those tiles is later collected, its areas are
 * decolored, or repainted if the tile was replaced. Areas are skipped when a seagull-targeting
 * action's pilot has already painted. Both handlers are bound to EventManager between OnStart and
 * OnStop.
 */
namespace Game.Scripts
{
    using Game.BoardEffects;
    using Game.Components;
    using Game.Loader;
    using Game.Scripts.PaintArea;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using System;
    using System.Linq;
    using Ixtarex.Templates;
    using System.Collections.Generic;
    using Game.Scripts.TapLogic;
    using System.Diagnostics;
    using Game.Scripts.Destructible;
    using Game.Scripts.Powerups;
    using Game.Scripts.Events;

    public class PaintAreaLogic : Component
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PaintAreaBase[] paintAreas;
        public PaintAreaBase[] PaintAreas
        {
            set
            {
                paintAreas = value;
            }
        }

        /// <summary>
        /// Accumulates across clusters, with each tile mapped to distinct areas. It is created
        /// lazily, so OnTileCollected treats null as nothing to do.
        /// </summary>
        private Dictionary<Tile, List<PaintAreaBase>> affectedAreas;

        private Level level;

        public override void OnStart()
        {
            base.OnStart();
            level = Find.First<Level>();
            EventManager.Instance.OnClusterWillBeCollected += ClusterWillBeCollected;
            EventManager.Instance.OnTileCollected += OnTileCollected;
        }

        public override void OnStop()
        {
            EventManager.Instance.OnClusterWillBeCollected -= ClusterWillBeCollected;
            EventManager.Instance.OnTileCollected -= OnTileCollected;
            level = null;

            base.OnStop();
        }

        /// <summary>
        /// paintAreas must be assigned before the first cluster event, because it is iterated
        /// without a null check. A destructible whose subject has no OuterBoardElement is tested
        /// with Vector3.Zero as its outer position.
        /// </summary>
        private void ClusterWillBeCollected(Cluster cluster, bool hasFollowUp)
        {
            var affected = new Dictionary<Tile, List<PaintAreaBase>>();

            foreach (var tile in cluster.TilesInCluster.ToList())
            {
                var newSubject = tile?.GetComponent<DestructibleItem>();
                if (newSubject != null)
                {
                    var position = Tile.GetCursor(tile.Position);
                    var outerElement = newSubject.Subject.GetComponent<OuterBoardElement>()?.BoardPosition ?? Vector3.Zero;
                    foreach (var paintArea in paintAreas)
                    {
                        if (paintArea.CanPaint(outerElement, position))
                        {
                            AddAffectedArea(ref affected, tile, paintArea);
                        }
                    }
                }
            }

            // Color runs once per tile entry, so an area listed under two tiles is colored twice
            // for the same cluster.
            foreach (var pair in affected)
            {
                foreach (var area in pair.Value)
                {
                    area.Color(cluster);
                }
            }

            if (affected.Count > 0)
            {
                if (affectedAreas == null)
                {
                    affectedAreas = new Dictionary<Tile, List<PaintAreaBase>>();
                }

                // Each per-tile list from AddAffectedArea is already unique, so the filter only
                // drops areas stored for that tile by earlier clusters.
                foreach (var pair in affected)
                {
                    List<PaintAreaBase> pairs;
                    if (affectedAreas.TryGetValue(pair.Key, out pairs) == false)
                    {
                        pairs = new List<PaintAreaBase>();
                        affectedAreas.Add(pair.Key, pairs);
                    }

                    pairs.AddRange(pair.Value.Where(area => pairs.Contains(area) == false));
                }
            }
        }

        /// <summary>
        /// Adds paintArea under every tile that collides with the area's shape, has a TileLightUp,
        /// is not the tile that triggered the check, and is accepted by PaintsTile. The area enters
        /// each tile's list at most once.
        /// </summary>
        private void AddAffectedArea(ref Dictionary<Tile, List<PaintAreaBase>> affectedPaintAreas, Tile affectingTile, PaintAreaBase paintArea)
        {
            var tilesCollidedWithArea = paintArea.Area.CollidingTiles()
                .Where(tile => tile?.GetComponent<TileLightUp>() != null /*Filtering only the Tiles with TileLightUp component.*/
                && tile.Equals(affectingTile) == false
                && paintArea.PaintsTile(tile));

            foreach (var tile in tilesCollidedWithArea)
            {
                List<PaintAreaBase> pairs;
                if (affectedPaintAreas.TryGetValue(tile, out pairs) == false)
                {
                    pairs = new List<PaintAreaBase>();
                    affectedPaintAreas.Add(tile, pairs);
                }

                if (pairs.Contains(paintArea) == false)
                {
                    pairs.Add(paintArea);
                }
            }
        }

        /// <summary>
        /// Keys are matched with Equals over the whole map rather than by dictionary lookup.
        /// </summary>
        private void OnTileCollected(Tile collectedTile, bool replaced)
        {
            if (collectedTile == null || affectedAreas == null)
            {
                return;
            }

            var pairs = affectedAreas.Where(pair => pair.Key.Equals(collectedTile)).ToList();
            foreach (var pair in pairs)
            {
                // A plain collection removes the paint, while a replacement repaints using the
                // collected tile.
                if (replaced == false)
                {
                    pair.Value.ForEach(area => area.Decolor());
                }
                else
                {
                    var actions = collectedTile.GameObject.GetComponents<DestructibleAction>();
                    if(actions != null)
                    {
                        // Looks for the first action whose target tags include the seagull tag. If
                        // its owner's PilotProceduralMiss reports it has painted, this tile's
                        // areas are left untouched and the loop moves on.
                        var action = actions.FirstOrDefault(a => Array.Exists(a.TargetTags, t => t.Equals(BoardItems.ITEM_TAG_SEAGULL)) == true);
                        if(action != null)
                        {
                            var pilot = action.Owner.GetComponent<PilotProceduralMiss>();
                            if (pilot != null && pilot.HasPainted())
                            {
                                continue;
                            }
                        }
                    }

                    pair.Value.ForEach(area => area.Repaint(collectedTile));
                }
            }
        }
    }
}
