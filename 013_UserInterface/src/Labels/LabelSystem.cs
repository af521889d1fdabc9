/*
 * Keeps one Label for each LabelTarget the component system tracks. A Label is created when a
 * target is added. It is disposed when the target is removed, when the target's own Disposables
 * run, or when the system stops.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Labels;
using Ixtarex.Engine;

namespace UserInterface.Labels
{
    /// <summary>
    /// <see cref="ComponentSystem{T}"/> that makes sure all <see cref="LabelTarget"/> have associated <see cref="Label"/> that manages their labels' drawings
    /// </summary>
    [ComponentSystem(default(ComponentSystemCreationMode))]
    public class LabelSystem : ComponentSystem<LabelTarget>
    {
        private readonly Dictionary<LabelTarget, Label> labels = new Dictionary<LabelTarget, Label>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop() => DispatchWorkItem.ExecuteImmediately(this, () =>
        {
            foreach(var pair in labels) pair.Value.Dispose();
            labels.Clear();
            
            base.OnStop();
        });

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnComponentAdded(Component component, ComponentGroup group)
        {
            // The cast relies on the system receiving only LabelTarget components; any other type
            // throws InvalidCastException.
            ComponentAdded((LabelTarget) component);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnComponentRemoved(Component component, ComponentGroup group)
        {
            ComponentRemoved((LabelTarget) component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComponentAdded(LabelTarget labelHolder)
        {
            // Dictionary.Add throws if the same target is added twice without being removed in
            // between.
            labels.Add(labelHolder, new Label(labelHolder));
            // Disposing the target also removes its Label; whichever of this path and
            // OnComponentRemoved runs second finds no entry and returns.
            labelHolder.Disposables.Add(() => DispatchWorkItem.ExecuteImmediately(this, () => ComponentRemoved(labelHolder)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComponentRemoved(LabelTarget labelHolder)
        {
            if(!labels.TryGetValue(labelHolder, out Label label)) return;
            
            labels.Remove(labelHolder);
            label.Dispose();
        }
    }
}
