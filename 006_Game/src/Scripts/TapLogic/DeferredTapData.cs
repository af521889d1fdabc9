using Game.Components;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Container for deferred tap data.
    /// </summary>
    public struct DeferredTapData
    {
        /// <summary>
        /// The deferred tile.
        /// </summary>
        public Tile Tile
        {
            // The tile can be destroyed while the tap is queued. The trigger code checks it and
            // drops the tap.
            set;

            get;
        }

        /// <summary>
        /// Should powerup collection be triggered?
        /// </summary>
        public bool TriggerTimedPowerupCollection
        {
            // When true, every selected powerup receives the tile, and the powerup selection is
            // then cleared.
            set;

            get;
        }

        /// <summary>
        /// The segment in which the tap happened.
        /// Used to prevent other tile taps while currently blocking.
        /// </summary>
        public InputBlockScope InputBlock
        {
            set;

            get;
        }
    }
}
