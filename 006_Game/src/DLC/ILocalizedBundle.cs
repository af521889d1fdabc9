namespace Game.DataTables
{
	/// <summary>
	/// A bundle that holds files for each language.
	/// </summary>
	public interface ILocalizedBundle
	{
	}
}
