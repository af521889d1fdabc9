/*
 * VFX modifier whose Rotate takes an effect object and writes a debug log entry. Its Action has no
 * setter.
 */
using System;
using Ixtarex.Engine;
using Mathf = Ixtarex.Engine.Mathf;
using Object = System.Object;

namespace Game.Scripts.VfxModifier
{
    public class RandomAxisZRotator : IVfxModifier
    {
        public Action<GameObject> Action { get; }
        public void Rotate(GameObject gameObject)
        {
            Ixtarex.Logs.Log.Debug("");
        }
    }
}
