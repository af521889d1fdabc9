/*
 * Forwards the same value and update call to a list of child handlers. This lets one colour drive
 * several materials. Children can themselves be managers.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/MaterialPropertyManager", false)]
    public class MaterialPropertyManager : IMaterialPropertyHandler
    {
		private object materialPropertyValue;

        public List<IMaterialPropertyHandler> MaterialPropertyHandlers { private get; set; }

        public override object MaterialPropertyValue 
		{ 
			get
			{
				return this.materialPropertyValue;
			}
			set 
			{
				this.materialPropertyValue = value;
                // Copies the value to every child right away, so a later update needs no argument.
                // The list must be non-null.
                this.MaterialPropertyHandlers.ForEach((e) => { e.MaterialPropertyValue = value; });
            }
		}

		[Ixtarex.Util.Verb]
        public override void UpdateMaterialComponentProperty()
		{
			// Children update in list order and each applies the value last forwarded to it.
			this.MaterialPropertyHandlers.ForEach((e) => { e.UpdateMaterialComponentProperty(); });
        }
    }
}
