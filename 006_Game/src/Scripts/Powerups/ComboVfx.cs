using System;
using Ixtarex.Engine;

namespace Game.Scripts.Powerups
{
    /// <summary>
    /// An effect shown over a combo's tiles; it tells when it starts showing and when it stops.
    /// </summary>
    public class ComboVfx
    {
        public ComboVfx(GameObject effectObject)
        {
            EffectObject = effectObject;
        }

        public GameObject EffectObject { get; }

        public event Action<ComboVfx> OnActivate;

        public event Action<ComboVfx> OnStop;

        public void Activate()
        {
            EffectObject.SetActive(true);
            OnActivate?.Invoke(this);
        }

        public void Stop()
        {
            EffectObject.Destroy();
            OnStop?.Invoke(this);
        }
    }
}
