namespace Ixtarex.Engine
{
	/// <summary>
	/// Where a video's sound stands, as the video asks it: zero before it is started.
	/// </summary>
	public enum AudioTrackStatus
	{
		Stopped = 0,
		Playing,
		Paused,
	}
}
