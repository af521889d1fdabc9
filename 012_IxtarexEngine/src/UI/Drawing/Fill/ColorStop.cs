namespace Ixtarex.Engine.UI.Drawing.Fill
{
	/// <summary>
	/// A colour of a gradient and the ratio (0 to 1) along it where the colour stands.
	/// </summary>
	public struct ColorStop
	{
		public Color32 Color { get; set; }

		public float Ratio { get; set; }
	}
}
