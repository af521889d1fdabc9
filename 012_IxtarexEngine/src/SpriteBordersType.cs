/*
 * Whether sprite borders describe a margin or a padding.
 */
namespace Ixtarex.Engine
{
	public enum SpriteBordersType
	{
		Margin,
		Padding
	}
}
