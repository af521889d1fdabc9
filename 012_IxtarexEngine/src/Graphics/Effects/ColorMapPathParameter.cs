namespace Ixtarex.Engine.Graphics.Effects
{
	/// <summary>
	/// A material parameter that names the texture file of the base colour map.
	/// </summary>
	public class ColorMapPathParameter
	{
		public string BaseColorPath { get; set; }
	}
}
