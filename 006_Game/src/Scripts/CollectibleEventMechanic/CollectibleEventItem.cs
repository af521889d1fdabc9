/*
 * A component tied to a tile, with start and stop hooks and a handler for a collected tile.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CollectibleEventMechanic
{
    public class CollectibleEventItem : Component, IFastAccess
    {
        private Tile tile;

        public override void OnStart() { }

        public override void OnStop() { }

        private void OnBeingCollected(Tile obj) { }
    }
}
