using Manhattan;

namespace Game.DataTables
{
	/// <summary>
	/// A bundle holding a set of tables that replaces the current one (a skin set).
	/// </summary>
	public class BranchingTablesAsset : Bundle
	{
	}
}
