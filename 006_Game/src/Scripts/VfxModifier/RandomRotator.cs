/*
 * VFX modifier with a settable range of quaternion rotations. Rotate takes an effect object and
 * writes three debug log entries.
 */
using System;
using Ixtarex.Engine;
using Object = System.Object;

namespace Game.Scripts.VfxModifier
{
    public class RandomRotator : IVfxModifier
    {
        public Range<Quaternion> Rotation { private get; set; }
        public Action<GameObject> Action { get; }
        public void Rotate(GameObject gameObject)
        {
            Ixtarex.Logs.Log.Debug("");
            Ixtarex.Logs.Log.Debug("");
            Ixtarex.Logs.Log.Debug("");
        }
    }
}
