// Stand-in for the app framework's version manager, which reads the build's version data
// (version, OS name, screen layout) from the app package: none ships here, so each key answers
// the default it is asked with.
namespace FB42Components
{
	public static class VersionManager
	{
		public static string GetData(string key, string defaultValue)
		{
			return defaultValue;
		}
	}
}
