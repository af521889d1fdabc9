/*
 * An empty static class with no members, importing only the engine namespace.
 */
using Ixtarex.Engine;

namespace Game.Utils
{
	public static class TableComponentExtension
	{
	}
}
