using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The levels of a level folder, read from its Level.json: the template of that file names the
	/// class, which answers each level's template.
	/// </summary>
	public interface ILevelManager
	{
		ILevelManager.ILevelInfo GetLevel(string path);

		public interface ILevelInfo
		{
			string Path { get; }

			TObject Template { get; }
		}
	}
}
