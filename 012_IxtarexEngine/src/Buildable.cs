namespace Ixtarex.Engine
{
	/// <summary>
	/// What the build is made of: the folder name of the game's assemblies under the data path.
	/// </summary>
	public static class Buildable
	{
		public static string AssemblyDirectoryName { get; set; } = string.Empty;
	}
}
