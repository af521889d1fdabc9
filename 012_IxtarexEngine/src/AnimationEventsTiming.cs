namespace Ixtarex.Engine
{
	/// <summary>
	/// When an animator hands a clip's events to its handlers.
	/// </summary>
	public enum AnimationEventsTiming
	{
		/// <summary>
		/// Only once the clip has finished: its end event alone.
		/// </summary>
		OnFinished,
	}
}
