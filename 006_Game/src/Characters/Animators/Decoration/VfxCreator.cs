/*
 * Decorator that spawns a named VFX template at a callback-supplied position plus a fixed offset,
 * once the "vfxTimer" duration has passed. The modifier's Action is applied to each spawned item.
 * All three CreateDelayedVfx overloads reach the same CreateVfx. Any overload given a delay writes
 * it into the shared timer, so it becomes the default for later one-argument calls.
 */
using System.Diagnostics;
using Game.CharacterSkills;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts.Events;
using Game.Scripts.VfxModifier;

namespace Game.Characters.Animators.Decoration
{
    [Component("Animations/CharacterAnimationControllerDecorators/VfxCreator")]
    public class VfxCreator : Decorator, IVfxCreator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string vfxTemplateName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IVfxModifier vfxModifier;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Vector3 worldPositionOffset;

        public string VfxTemplateName { set => value.GetFast(ref vfxTemplateName); }
        public Time VfxDelay { set => GetTimer("vfxTimer").Duration = value; }
        public Vector3 WorldPositionOffset { set => value.GetFast(ref worldPositionOffset); }
        public IVfxModifier VfxModifier { set => value.GetFast(ref vfxModifier); }

        /// <summary>
        /// Uses the timer's current duration and the configured modifier.
        /// </summary>
        public void CreateDelayedVfx(System.Func<Vector3> worldPositionProvider) =>
            CreateDelayedVfx(worldPositionProvider, GetTimer("vfxTimer").Duration, vfxModifier);

        public virtual void CreateDelayedVfx(System.Func<Vector3> worldPositionProvider, Time vfxDelay)
        {
            GetTimer("vfxTimer").Duration = vfxDelay;
            // The configured modifier field is read when the callback runs, not when this call is
            // made.
            CyclingDurationPassed<CyclingArgs>((args) => CreateVfx(worldPositionProvider, vfxModifier));
        }

        public void CreateDelayedVfx(System.Func<Vector3> worldPositionProvider, Time vfxDelay, IVfxModifier vfxModifier)
        {
            GetTimer("vfxTimer").Duration = vfxDelay;
            CyclingDurationPassed<CyclingArgs>((args) => CreateVfx(worldPositionProvider, vfxModifier));
        }

        private void CreateVfx(System.Func<Vector3> worldPositionProvider, IVfxModifier vfxModifier)
        {
            // The position callback and offset are evaluated at spawn time. For example, a
            // callback returning (1, 0, 0) with an offset of (0, 2, 0) spawns the VFX at (1, 2,
            // 0). The rotation comes from this object's GameObject.
            VfxManager.Instance.SpawnVfxByPositionAnchored(vfxTemplateName, () => worldPositionProvider() + worldPositionOffset, rotation: GameObject.GetRotationInternal())
                .Each(vfxModifier.Action);
        }
    }
}
