/*
 * Writes its held value into one named property of a `MaterialComponent`. `MaterialComponent` and
 * `MaterialPropertyName` must both be set before an update.
 */
using Ixtarex.Engine;
using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/MaterialPropertyHandler", false)]
    public class MaterialPropertyHandler : IMaterialPropertyHandler
    {
		public MaterialComponent MaterialComponent { private get; set; }

		public string MaterialPropertyName { private get; set; }

		public override object MaterialPropertyValue { get; set; }

		[Ixtarex.Util.Verb]
        public override void UpdateMaterialComponentProperty()
        {
            // Sends whatever `MaterialPropertyValue` holds at call time, so set the value first.
            this.MaterialComponent.SetPropertyValue(this.MaterialPropertyName, this.MaterialPropertyValue);
        }
    }
}
