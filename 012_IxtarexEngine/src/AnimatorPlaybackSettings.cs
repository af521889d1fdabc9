namespace Ixtarex.Engine
{
	/// <summary>
	/// How an embedded animator plays a clip.
	/// </summary>
	public class AnimatorPlaybackSettings
	{
		public bool Loop { get; set; }

		public AnimationEventsTiming EventsTiming { get; set; }
	}
}
