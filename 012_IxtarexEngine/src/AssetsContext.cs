namespace Ixtarex.Engine
{
	/// <summary>
	/// Where the running game reads its asset files from.
	/// </summary>
	public static class AssetsContext
	{
		/// <summary>
		/// The application's data folder; null before the application runs.
		/// </summary>
		public static string AssetPath { get { return GameApplication.Instance?.DataPath; } }
	}
}
