/*
 * A static class exposing a GameVersion string and a Separators character array.
 */
namespace Game.Utils
{
	public static class VersionExtension
	{
		public static string GameVersion { get; }

		public static char[] Separators { get; }
	}
}
