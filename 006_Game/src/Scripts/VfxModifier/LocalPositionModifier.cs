/*
 * Component-based VFX modifier that sets a given object's local position to TargetLocalPosition.
 * Set the target before calling SetToTargetLocalPosition.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;
namespace Game.Scripts.VfxModifier
{
    public class LocalPositionModifier : Component, IVfxModifier, IFastAccess
    {
        public Vector3 TargetLocalPosition { set; private get; }
        public Action<GameObject> Action { get; }
        public void SetToTargetLocalPosition(GameObject gameObject)
        {
            gameObject.LocalPosition = TargetLocalPosition;
        }
    }
}
