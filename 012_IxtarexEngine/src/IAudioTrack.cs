namespace Ixtarex.Engine
{
	/// <summary>
	/// The sound a video plays along with, held by the sound system: the video starts, pauses and
	/// releases it as it plays.
	/// </summary>
	public interface IAudioTrack
	{
		void Start();

		void Pause();

		void Unload();
	}
}
