/*
 * Blending technique for sprites: alpha blend, additive, opaque or premultiplied.
 */
namespace Ixtarex.Engine
{
	public enum SpriteTechnique
	{
		AlphaBlend,
		Additive,
		Opaque,
		Premultiplied
	};
}
