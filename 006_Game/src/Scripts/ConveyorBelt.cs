/*
 * A component registered as "Scripts/ConveyorBelt" that hooks the engine's activate and deactivate
 * calls and has a private mesh update step.
 */
using Ixtarex.Engine;
using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    [Component("Scripts/ConveyorBelt")]
    public class ConveyorBelt : Component
    {
        public override void OnActivate()
        {
        }

        public override void OnDeactivate()
        {
        }

        private void UpdateConveyorBeltMesh()
        {
        }
    }
}
