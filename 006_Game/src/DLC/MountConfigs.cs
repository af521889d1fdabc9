using System.Collections.Generic;
using Game.DataTables;

namespace Game
{
	/// <summary>
	/// The data tables mounted from installed bundles, by table name.
	/// </summary>
	public class MountConfigs
	{
		public static MountConfigs Instance { get; } = new MountConfigs();

		public bool IsLoaded { get; set; }

		public Dictionary<string, DataTablesBundle> AllTables { get; } = new Dictionary<string, DataTablesBundle>();
	}
}
