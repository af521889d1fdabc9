/*
 * Starts a custom flyer for a tile by announcing it: CreateCustomFlyer fires a
 * CustomFlyerSpawnStartedEvent through the first EventManager found.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.DataTables;
using Game.Scripts.BoardElements;
using Game.Scripts.TapLogic;
using Ixtarex.Sequences;
using Game.Scripts.Events;
using Game.Components;

namespace Game.Scripts
{
    [Component("Scripts/CustomTileFlyerCreator")]
    public class CustomTileFlyerCreator : Component
    {
        public Tile Tile { get; set; }

        public void CreateCustomFlyer()
        {

            var eventManager = Find.First<EventManager>();

            // The tag comes from the cluster's first tile, not from this Tile, so every tile in
            // one cluster reports the same tag; Tile and its Cluster must be set first.
            string tag = this.Tile.Cluster.FirstTile.Tag;

            eventManager.FireEvent(new CustomFlyerSpawnStartedEvent(this.Tile, tag));
        }
    }
}
