/*
 * Declares an extension method on MaterialComponent that takes a Color and returns nothing.
 */
using Ixtarex.Engine;

namespace Game.Utils
{
	public static class MaterialComponentExtension
	{
		public static void SetFadeToColorShaderParam(this MaterialComponent material, Color color) { }
	}
}
