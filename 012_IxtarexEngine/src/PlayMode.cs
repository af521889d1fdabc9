/*
 * Playback states with explicit values, from Playing at 0 to Stopped at 4.
 */
namespace Ixtarex.Engine
{
	public enum PlayMode
	{
		Playing		= 0,
		PlayingPaused	= 1,
		PlayingStep	= 2,
		Loading		= 3,
		Stopped		= 4
	}
}
