/*
 * Runs a scale-up and then a scale-down on its object, with a fresh Scaler for each. When the up
 * pass finishes, its Scaler is removed and a new one plays ScaleDownSettings and then removes
 * itself. The captured scaler variable is reassigned, so the final removal targets the second
 * Scaler.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Transitions;

namespace Game.BoardEffects
{
    [MakeFastAccess]
    public class UpDownScaler : Component, IFastAccess
    {
        public void StartUpDownScaling(ScaleUpDownSettings settings)
        {
            Scaler scaler;
            if (GameObject.TryGetComponent<Scaler>(out scaler) == false)
                scaler = GameObject.AddComponent<Scaler>();

            scaler.Init(1.0f, Vector3.One);
            scaler.StartScaling(settings.ScaleUpSettings, (sender, args) => {
                GameObject.RemoveComponent(scaler);
                scaler = GameObject.AddComponent<Scaler>();
                scaler.Init(1.0f, Vector3.One);
                scaler.StartScaling(settings.ScaleDownSettings, (x, y) => { GameObject.RemoveComponent(scaler); });
            });
        }
    }
}
