/*
 * Units for sprite borders: pixels or UV coordinates.
 */
namespace Ixtarex.Engine
{
	public enum SpriteBordersFormat
	{
		Pixels,
		UV
	}
}
