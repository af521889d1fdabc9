/*
 * Decorator that hands delayed-VFX requests on to another component, which must implement
 * IVfxCreator. The GameObject overload wraps the object's world position in a callback, so the
 * position is read when the target creator calls it, not when the request is made.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.Scripts.CharacterSkills;
using Game.Scripts.TapLogic;

namespace Game.Characters.Animators.Decoration
{
    [Component("Animations/CharacterAnimationControllerDecorators/ForEachAreaVfxCreator")]
    public class ForEachAreaVfxCreator : Decorator, IVfxCreator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Component vfxCreatorComponent;
        public Component VfxCreatorComponent { set { value.GetFast(ref vfxCreatorComponent); } }
        /// <summary>
        /// The cast runs on every use and throws InvalidCastException if the assigned component
        /// does not implement IVfxCreator.
        /// </summary>
        private IVfxCreator VfxCreator => (IVfxCreator)vfxCreatorComponent;

        /// <summary>
        /// Reads the payload of the "SelectedAreas" event as a read-only list of area objects.
        /// </summary>
        private IReadOnlyList<GameObject> SelectedAreas => GetEvent<float>("SelectedAreas").Payload<IReadOnlyList<GameObject>>();

        private AreaSkill AreaSkill => GetEvent<AreaSkill>("SkillActivated");

        public override void OnSkillClusterActivated(Cluster cluster)
        {
            var areaSkills = AreaSkill.AreaSkillExtensionArgs.AreaSkills;
        }

        public virtual void CreateDelayedVfx(GameObject worldPositionProvider)
        {
            // The lambda reads WorldPosition each time it runs, so a moving object is tracked up
            // to the moment of spawning.
            CreateDelayedVfx(() => worldPositionProvider.WorldPosition);
        }

        public void CreateDelayedVfx(Func<Vector3> worldPositionProvider)
        {
            VfxCreator.CreateDelayedVfx(worldPositionProvider);
        }
    }
}
