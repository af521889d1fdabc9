using System.Collections.Generic;
using System.Linq;
using Manhattan;

namespace Game.DataTables
{
	/// <summary>
	/// The game's data tables: the DLC tables, every table by name, the current set of tables,
	/// the supported cultures and the DLC data waiting for installations.
	/// </summary>
	public static class Instance
	{
		public class Culture
		{
			public string FullName;
		}

		public class Cultures
		{
			public List<Culture> supportedCultures = new List<Culture>();
		}

		public static BranchingTables dlcs = new BranchingTables();
		public static Dictionary<string, object> tables = new Dictionary<string, object>();
		public static BranchingTables currentTablesList = new BranchingTables();
		public static Cultures cultures = new Cultures();
		public static List<Data> pending = new List<Data>();

		/// <summary>
		/// The current set of tables becomes the asset's.
		/// </summary>
		public static void SetCurrentTable(BranchingTablesAsset asset)
		{
			currentTablesList = new BranchingTables { saveDataName = asset.name, tables = tables };
		}

		/// <summary>
		/// Whether DLC data waits for the installation's main bundle.
		/// </summary>
		public static bool IsPending(Installation installation, out Data data)
		{
			var name = installation.MainBundle?.name;
			data = pending.FirstOrDefault(d => d.BundleName == name);
			return data != null;
		}
	}
}
