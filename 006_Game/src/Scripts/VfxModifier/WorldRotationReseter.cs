/*
 * VFX modifier whose ResetRotation takes an effect object and writes a debug log entry.
 */
using System;
using Ixtarex.Engine;

namespace Game.Scripts.VfxModifier
{
    public class WorldRotationReseter : IVfxModifier
    {
        public Action<GameObject> Action { get; }
        public void ResetRotation(GameObject gameObject)
        {
            Ixtarex.Logs.Log.Debug("");
        }
    }
}
