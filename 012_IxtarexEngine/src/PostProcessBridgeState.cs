namespace Ixtarex.Engine
{
	/// <summary>
	/// In which views a post process that a view made for itself is shown.
	/// </summary>
	public class PostProcessBridgeState
	{
		public bool ShowInEditor { get; set; }

		public bool ShowInMainView { get; set; }

		public bool ShowInOtherViews { get; set; }
	}
}
