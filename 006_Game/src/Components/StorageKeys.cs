namespace Game.Components
{
	/// <summary>
	/// The keys of the values kept in the local save (PersistenceManager.Local).
	/// </summary>
	public static class StorageKeys
	{
		public const string UsesFrenzyMusic = "UsesFrenzyMusic";
		public const string PersistedPTSBoard = "PersistedPTSBoard";
		public const string AllowReinstallRestore = "AllowReinstallRestore";
	}
}
