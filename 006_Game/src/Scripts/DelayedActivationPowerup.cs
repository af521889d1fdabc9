using System;
using Game.Scripts.Powerups;
using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    /// <summary>
    /// A powerup that activates later than its collection, on its own activation cluster; it
    /// raises OnDelayedActivation with its tile and that cluster when it does.
    /// </summary>
    public abstract class DelayedActivationPowerup : Powerup
    {
        public Cluster ActivationCluster { get; protected set; }

        public event Action<Tile, Cluster> OnDelayedActivation;

        protected void RaiseDelayedActivation(Tile tile)
        {
            OnDelayedActivation?.Invoke(tile, ActivationCluster);
        }
    }
}
