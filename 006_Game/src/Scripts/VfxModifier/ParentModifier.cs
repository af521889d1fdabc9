/*
 * VFX modifier that reparents a given object under TargetParent. TargetParent must be set first,
 * because its transform is read on every call.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.VfxModifier
{
    public class ParentModifier : Component, IVfxModifier, IFastAccess
    {
        #region Public Methods
        public GameObject TargetParent { set; private get; }
        public Action<GameObject> Action { get; }
        public void ParentToTarget(GameObject gameObject)
        {
            gameObject.transform.SetParent(TargetParent.transform, false);
        }
        #endregion
    }
}
