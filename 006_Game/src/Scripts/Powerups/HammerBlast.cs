/*
 * A hammer-hit explosive that keeps Explosive's area-based tile selection and supplies its own
 * provider type and fx hook for Powerup's activation.
 */
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Scripts.Powerups
{
    [Component("Scripts/Powerups/HammerBlast", true)]
    public class HammerBlast : Explosive
    {
        private readonly string hammerAnimationTemplate = "VFX_Hammer_Hit";

        public override ClusterProviderType ProviderType { get; }

        public override void OnStart()
        {
        }

        protected override void OnActivatePowerupFx(Cluster cluster)
        {
        }
    }
}
