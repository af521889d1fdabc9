/*
 * Declares an extension method on MeshComponent that takes a bool flag.
 */
using Ixtarex.Engine;

namespace Game.Utils
{
	public static class MeshComponentExtension
	{
		public static void SetFadeToColorEnabled(this MeshComponent mesh, bool enabled) { }
	}
}
