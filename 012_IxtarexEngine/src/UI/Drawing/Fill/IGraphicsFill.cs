namespace Ixtarex.Engine.UI.Drawing.Fill
{
	/// <summary>
	/// The base of a drawing sprite's fills (solid, gradient, bitmap): the colours, packed as
	/// 0xAARRGGBB, that a fill hands to the graphics when it begins.
	/// </summary>
	public abstract class IGraphicsFill
	{
		protected uint[] colors;
	}
}
