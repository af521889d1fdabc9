namespace Ixtarex.Engine
{
	/// <summary>
	/// Joins a post process that a view made for itself to the views it is shown in.
	/// </summary>
	public class PostProcessBridgeComponent : Component
	{
		public PostProcessBridgeComponent(PostProcessBridgeState state)
		{
			this.State = state;
		}

		/// <summary>
		/// In which views the post process is shown.
		/// </summary>
		public PostProcessBridgeState State { get; private set; }
	}
}
