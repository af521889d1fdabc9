namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>
	/// The event types of a movie clip's animation, as listeners name them.
	/// </summary>
	public static class AnimationEvent
	{
		/// <summary>
		/// Dispatched by a movie clip each time its timeline reaches its last frame.
		/// </summary>
		public const string END = "animationEnd";
	}
}
