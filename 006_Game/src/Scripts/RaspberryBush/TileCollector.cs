using Ixtarex.Engine;

namespace Game.Scripts.RaspberryBush
{
    /// <summary>
    /// Taps the assigned tile after CollectionDelay, but only if it still exists, matches the given
    /// provider type, and has settled.
    /// </summary>
    public class TileCollector
    {
        private Tile _tile;
        private Ixtarex.Engine.Time _delay;
        public Tile Tile { set => _tile = value; }

        public Ixtarex.Engine.Time CollectionDelay { set => _delay = value; }

        public void CollectTile(Game.Scripts.TapLogic.ClusterProviderType clusterProviderType)
        {
            Executions.WaitFor(_delay, () =>
            {
                // Re-checked after the delay because the tile may have been cleared or changed
                // provider meanwhile.
                if (_tile == null || _tile.ClusterProviderType != clusterProviderType)
                    return;

                Executions.WaitFor(() => _tile == null || (_tile.IsFalling() == false && _tile.IsDisappearing() == false), () =>
                {
                    // Re-checked because the wait also ends when the tile becomes null.
                    if (_tile != null && _tile.IsFalling() == false && _tile.IsDisappearing() == false)
                        _tile.TriggerTap();
                }, this);
            }, this);
        }
    }
}
