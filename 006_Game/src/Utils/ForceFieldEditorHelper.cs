/*
 * Merges three sources of change on a force field into one OnChanged event: a change of its shape,
 * and the adding or removing of its velocity interpolator on its game object. The constructor
 * subscribes to all three sources, and Dispose unsubscribes them, so notifications continue until
 * Dispose is called.
 */
using Ixtarex.Engine;
using Game.Scripts;
using System;

namespace Game.Utils
{
    public class ForceFieldEditorHelper : IDisposable
    {
        public event Action OnChanged;

        private readonly ForceField forceField;

        public ForceFieldEditorHelper(ForceField forceField)
        {
            this.forceField = forceField;
            forceField.OnShapeChanged += ShapeChanged;
            forceField.gameObject.ComponentAdded += ComponentAdded;
            forceField.gameObject.ComponentRemoved += ComponentRemoved;
        }

        private void ShapeChanged()
        {
            this.OnChanged?.Invoke();
        }

        private void ComponentAdded(object sender, ComponentListItemArgs args)
        {
            // Other components added to the same game object are ignored; the comparison is by
            // reference against the interpolator the force field holds at that moment.
            if (args.Component == forceField.VelocityInterpolator)
            {
                this.OnChanged?.Invoke();
            }
        }

        private void ComponentRemoved(object sender, ComponentListItemArgs args)
        {
            if (args.Component == forceField.VelocityInterpolator)
            {
                this.OnChanged?.Invoke();
            }
        }

        public void Dispose()
        {
            forceField.OnShapeChanged -= ShapeChanged;
            forceField.gameObject.ComponentAdded -= ComponentAdded;
            forceField.gameObject.ComponentRemoved -= ComponentRemoved;
        }
    }
}
