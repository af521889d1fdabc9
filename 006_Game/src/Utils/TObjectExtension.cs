
/*
 * An empty static class that declares no members.
 */
namespace Game.Utils
{
	public static class TObjectExtension
	{
	}
}
