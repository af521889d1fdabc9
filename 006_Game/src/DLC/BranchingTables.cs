using System.Collections.Generic;

namespace Game.DataTables
{
	/// <summary>
	/// A set of data tables by name, saved under one name. Tables changed in the save data stay
	/// dirty unless excepted; exceptions are whitelisted until blacklisted.
	/// </summary>
	public class BranchingTables
	{
		/// <summary>
		/// Begins the names of the assets that hold a skin set.
		/// </summary>
		public const string SkinSetPrefix = "SkinSet_";

		public string saveDataName;
		public Dictionary<string, object> tables = new Dictionary<string, object>();
		public List<string> dirtyTables = new List<string>();
		public List<string> dirtyExceptions = new List<string>();
		public List<string> whitelistedDirtyExceptions = new List<string>();
		public List<string> blacklistedDirtyExceptions = new List<string>();

		public object GetTable(string name) => tables.TryGetValue(name, out var table) ? table : null;

		public bool IsDirty(IDataTableBundle bundle)
			=> dirtyTables.Contains(bundle.TableName) && (!dirtyExceptions.Contains(bundle.TableName) || blacklistedDirtyExceptions.Contains(bundle.TableName));

		public void BlacklistAllDirtyExceptions() => blacklistedDirtyExceptions.AddRange(dirtyExceptions);
	}
}
