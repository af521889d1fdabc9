namespace Game.DataTables
{
	/// <summary>
	/// A table told before a row of its saved data is overwritten.
	/// </summary>
	public interface ICommitable
	{
		void OnPreCommit(PreCommit commit);
	}
}
