// Stands in for the gl_fx input library's TouchPhase, the phase of a platform touch (used by 012
// SWFComponent). Only what the code calls.

namespace gl_fx
{
	/// <summary>The phase of a platform touch.</summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Ended,
		Cancelled,
	}
}
