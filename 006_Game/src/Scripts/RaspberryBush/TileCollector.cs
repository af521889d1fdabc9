/*
 * Taps a tile once a set delay has passed, but only if the tile is still set and has the same
 * provider type it was asked for. After the delay it also waits until the tile is neither falling
 * nor disappearing. Tile and CollectionDelay must be set before CollectTile is called.
 * IsDoingCollectEffect stays true from the call until the tile is tapped or the attempt is
 * dropped.
 */
using Ixtarex.Engine;

namespace Game.Scripts.RaspberryBush
{
    public class TileCollector
    {
        private Tile _tile;
        private Ixtarex.Engine.Time _delay;
        public Tile Tile { set => _tile = value; }

        public Ixtarex.Engine.Time CollectionDelay { set => _delay = value; }

        /// <summary>
        /// True from CollectTile until its wait ends, with the tile tapped or passed by.
        /// </summary>
        public bool IsDoingCollectEffect { get; private set; }

        public void CollectTile(Game.Scripts.TapLogic.ClusterProviderType clusterProviderType)
        {
            IsDoingCollectEffect = true;
            Executions.WaitFor(_delay, () =>
            {
                // If the tile was cleared or its provider type changed during the delay, nothing
                // is tapped and the flag is cleared.
                if (_tile == null || _tile.ClusterProviderType != clusterProviderType)
                {
                    IsDoingCollectEffect = false;
                    return;
                }

                // The wait also ends if the tile becomes null, so a removed tile does not leave
                // the flag stuck at true.
                Executions.WaitFor(() => _tile == null || (_tile.IsFalling() == false && _tile.IsDisappearing() == false), () =>
                {
                    IsDoingCollectEffect = false;
                    // A tap happens only for a tile that is still present and settled; a null tile
                    // just ends the effect.
                    if (_tile != null && _tile.IsFalling() == false && _tile.IsDisappearing() == false)
                        _tile.TriggerTap();
                }, this);
            }, this);
        }
    }
}
