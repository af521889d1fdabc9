/*
 * Holds the limits NarrativeCamera sets and reads: pan distance, zoom range added to FOV, and
 * maximum dolly angle.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;


namespace Game.Narrative
{
	public class NarrativeCameraDolly : Component, IFastAccess
	{
		public float MaxPanDistance
		{
			get;
			set;
		}
		public float ZoomRange
		{
			get;
			set;
		}
		public float DollyMaxRangeDegrees
		{
			get;
			set;
		}
	}
}
