/*
 * VFX modifier that keeps an idle duration given at construction. ModifyIdleDuration gets the
 * AnimatorComponent from the effect object it is given and writes a debug log entry.
 */
using Ixtarex.Engine;
using System;

namespace Game.Scripts.VfxModifier
{
    public class IdleDurationModifier : IVfxModifier
    {
        public Ixtarex.Engine.Time IdleDuration { set; private get; }
        public Action<GameObject> Action { get; }
        public IdleDurationModifier(Ixtarex.Engine.Time idleDuration)
        {
            IdleDuration = idleDuration;
        }

        public void ModifyIdleDuration(GameObject vfxGameObject)
        {
            AnimatorComponent animatedVfxPlayer = vfxGameObject.GetComponent<AnimatorComponent>();
            Ixtarex.Logs.Log.Debug("");
        }
    }
}
