using System.IO;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// The game's data tables by name: the table "Name" is the file "Name.json" under the data
	/// paths.
	/// </summary>
	public class TableSystem
	{
		public bool Exists(string name)
		{
			return FindFile(name) != null;
		}

		/// <summary>
		/// The table of that name; a table whose file is not found has no rows.
		/// </summary>
		public Table GetTable(string name)
		{
			string path = FindFile(name);
			return new Table(path == null ? new JArray() : JArray.Parse(File.ReadAllText(path)));
		}

		private static string FindFile(string name)
		{
			return GameApplication.Instance?.FindSystem<FileSystemManager>()?.FindDataFile(name + ".json");
		}
	}
}
