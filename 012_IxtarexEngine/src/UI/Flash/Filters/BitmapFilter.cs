namespace Ixtarex.Engine.UI.Flash.Filters
{
	/// <summary>
	/// A filter drawn from a bitmap of its object (a text field hands the native field only its
	/// alpha colour).
	/// </summary>
	public abstract class BitmapFilter : Filter
	{
		public Color32 AlphaColor { get; set; }
	}
}
