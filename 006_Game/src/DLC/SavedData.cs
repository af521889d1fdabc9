namespace Game.DataTables
{
	public static class SavedData
	{
		/// <summary>
		/// A table's rows can be saved when it names where.
		/// </summary>
		public static bool CanSaveItem<TVersion>(ISavedData<TVersion> table) => !string.IsNullOrEmpty(table.SavedData);
	}
}
