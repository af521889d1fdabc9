/*
 * Lamp level mechanic component that pairs a destructible item with an on/off flag and initialises
 * itself when it starts.
 */
using Game.Scripts.Destructible;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.Lamp
{
    [Component("Scripts/LevelMechanics/Lamp", false)]
    public class Lamp : Component
    {
        public DestructibleItem Destructible { get; set; }
        /// <summary>
        /// Get-only, so it can be set only in a constructor.
        /// </summary>
        public bool IsTurnedOn { get; }

        public override void OnStart()
        { }

        private void Init()
        { }
    }
}
