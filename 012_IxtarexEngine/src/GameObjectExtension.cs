/*
 * Declares a static class with no members in the engine namespace.
 */
namespace Ixtarex.Engine
{
	public static class GameObjectExtension
	{
	}
}
