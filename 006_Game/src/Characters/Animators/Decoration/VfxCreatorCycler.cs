/*
 * Passes each delayed-VFX request to the next component in a configured list, wrapping round after
 * the last. With components A, B and C, successive calls go to A, B, C, A and so on. The
 * enumerator is built in OnStart, so requests must come after start.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Component("Animations/CharacterAnimationControllerDecorators/VfxCreatorCycler")]
    public class VfxCreatorCycler : Component, IVfxCreator
    {
        private List<Component> vfxCreatorComponentCycle;
        public List<Component> VfxCreatorComponentCycle { set => value.GetFast(ref vfxCreatorComponentCycle); }

        private IEnumerable<IVfxCreator> vfxCreatorCycleEnumerable;
        private IEnumerator<IVfxCreator> vfxCreatorCycleEnumerator;

        public override void OnStart()
        {
            base.OnStart();
            InitVfxCreatorCycleEnumerator();
        }

        public void CreateDelayedVfx(Func<Vector3> worldPositionProvider)
        {
            // The return value of MoveNext is not checked, because the endless sequence keeps
            // producing items while the list is non-empty.
            vfxCreatorCycleEnumerator.MoveNext();
            vfxCreatorCycleEnumerator.Current.CreateDelayedVfx(worldPositionProvider);
        }

        private void InitVfxCreatorCycleEnumerator()
        {
            vfxCreatorCycleEnumerable = GetVfxCreatorCycleEnumerable();
            vfxCreatorCycleEnumerator = vfxCreatorCycleEnumerable.GetEnumerator();
        }

        private IEnumerable<IVfxCreator> GetVfxCreatorCycleEnumerable()
        {
            // The field is read again at each pass through the list. With an empty list the loop
            // never yields, and MoveNext never returns. Changing the list in place during a pass
            // makes the next MoveNext throw InvalidOperationException.
            while (true)
                foreach (var vfxCreatorComponent in vfxCreatorComponentCycle)
                    yield return (IVfxCreator)vfxCreatorComponent;
        }
    }
}
