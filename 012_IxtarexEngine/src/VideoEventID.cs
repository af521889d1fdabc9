/*
 * Video event ids with explicit values; Invalid is 0, so a zeroed event carries the Invalid id.
 */
namespace Ixtarex.Engine
{
	public enum VideoEventID
	{
		Invalid = 0,
		PlaybackStarted = 1,
		PlaybackStopped = 2,
		PlaybackPaused = 3,
		PlaybackResumed = 4,
		ErrorLoad = 5,
		ErrorDecode = 6,
		ErrorAudio = 7,
		Starving = 8,
		BufferFull = 9,
		Timestamp = 10,
	}
}
