namespace Ixtarex.Engine
{
	/// <summary>
	/// Raised on a world's nodes after each update, once its timers and timelines have run.
	/// </summary>
	public static class PostUpdate
	{
		public static readonly RoutedEvent<PostUpdateEventArgs> On = new RoutedEvent<PostUpdateEventArgs>(nameof(PostUpdate));
	}
}
