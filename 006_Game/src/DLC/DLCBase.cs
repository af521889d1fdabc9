namespace Game
{
	/// <summary>
	/// A content bundle to download, and how far its download is.
	/// </summary>
	public abstract class DLCBase
	{
		public enum DLCState
		{
			NOT_DOWNLOADED,
			DOWNLOADING,
		}

		public DLCState State { get; set; }
	}
}
