/*
 * Component-based VFX modifier that sets a given object's local scale to TargetLocalScale. Set the
 * target before calling SetToTargetLocalScale.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.VfxModifier
{
    public class LocalScaleModifier : Component, IVfxModifier, IFastAccess
    {
        public Vector3 TargetLocalScale { set; private get; }
        public Action<GameObject> Action { get; }
        public void SetToTargetLocalScale(GameObject gameObject)
        {
            gameObject.LocalScale = TargetLocalScale;
        }
    }
}
