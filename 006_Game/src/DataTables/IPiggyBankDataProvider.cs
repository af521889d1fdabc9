namespace Game.DataTables
{
	/// <summary>
	/// The piggy bank's settings, as the piggy bank table reads them.
	/// </summary>
	public interface IPiggyBankDataProvider
	{
	}
}
