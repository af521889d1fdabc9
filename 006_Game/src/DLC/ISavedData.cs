namespace Game.DataTables
{
	/// <summary>
	/// A table whose rows the player's save data keeps, under the name SavedData.
	/// </summary>
	public interface ISavedData<TVersion>
	{
		string SavedData { get; }
	}
}
