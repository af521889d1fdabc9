using System.IO;
using Ixtarex.Engine;
using Manhattan;

namespace Game
{
	/// <summary>
	/// Paths of the DLC files: whether one is there, the bundle it holds, and the file a path
	/// relative to the application's root names.
	/// </summary>
	public static class PathExtensions
	{
		public static bool Exists(this string path) => File.Exists(path);

		public static Bundle LoadBundle(this string path) => Bundle.Load(path);

		public static FileInfo FromRelativeUri(this string path) => new FileInfo(Path.Combine(GameApplication.Instance.RootPath ?? "", path));
	}
}
