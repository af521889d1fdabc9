namespace Game.Components
{
	/// <summary>
	/// The values of the local save that the level end reads and writes (PersistenceManager.LocalData).
	/// </summary>
	public class PersistedLocalData
	{
		/// <summary>
		/// The action points carried over on the board, not yet given.
		/// </summary>
		public int PersistedPTSBoard => PersistenceManager.Local.Get(StorageKeys.PersistedPTSBoard, 0);

		/// <summary>
		/// Whether a backup may replace this save after a reinstall.
		/// </summary>
		public bool AllowReinstallRestore
		{
			get => PersistenceManager.Local.Get(StorageKeys.AllowReinstallRestore, true);
			set => PersistenceManager.Local.Set(StorageKeys.AllowReinstallRestore, value);
		}
	}
}
