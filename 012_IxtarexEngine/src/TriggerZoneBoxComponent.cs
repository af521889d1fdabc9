using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using System.Collections.Generic;
#if !IXTAREX_HEADLESS
using System.ComponentModel;
#endif

namespace Ixtarex.Engine
{
	[Scriptable]
	[Component("Scripting/Trigger Zone Box")]
	public class TriggerZoneBoxComponent : TriggerZoneComponent, IFastAccess
	{
		AxisBox3 zone;
		public AxisBox3 Zone { set => zone = value; }

		/// <summary>
		/// The targets inside the box, which is placed relative to this object.
		/// </summary>
		protected override IEnumerable<GameObject> GetTargets()
		{
			if (targets == null)
				yield break;

			var origin = GameObject.WorldPosition;
			foreach (var target in targets)
				if (zone.Contains(target.WorldPosition - origin))
					yield return target;
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
				default: base.SetFastValue(token, level, value); break;
			}
		}
	}
}
