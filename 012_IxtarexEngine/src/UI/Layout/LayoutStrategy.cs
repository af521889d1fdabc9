namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// How the UI is laid out: the resolution that controls anchored to the reference resolution
	/// are placed in.
	/// </summary>
	public class LayoutStrategy
	{
		public Vector2 ReferenceSize { get; set; }
	}
}
