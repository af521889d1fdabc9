/*
 * A component that holds an untyped value and applies it to a material on request.
 */
using Ixtarex.Engine;
using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    public abstract class IMaterialPropertyHandler : Component
    {
		public abstract object MaterialPropertyValue { get; set; }

		public abstract void UpdateMaterialComponentProperty();
    }
}
