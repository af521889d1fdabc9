/*
 * Names of video callbacks: load, unload, start, stop and a position query.
 */
namespace Ixtarex.Engine
{
	public enum VideoCallbacks
	{
		Load,
		Unload,
		Start,
		Stop,
		GetPosition
	}
}
