using Manhattan;

namespace Game.DataTables
{
	/// <summary>
	/// A localized table's bundle; its name holds the locale placeholder.
	/// </summary>
	public class LocalizationTableAsset : Bundle
	{
	}
}
