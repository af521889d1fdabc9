// Stands in for the gl_fx input library's per-touch state, read from a touch id (used by 012
// SWFComponent). Only what the code calls.

namespace gl_fx
{
	/// <summary>Where a touch is, its phase and whether it is the primary one.</summary>
	public class TouchState
	{
		public double TouchX { get; set; }
		public double TouchY { get; set; }
		public TouchPhase TouchPhase { get; set; }
		public ulong TouchPrimary { get; set; }
	}
}
