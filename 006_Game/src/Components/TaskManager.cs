namespace Game.Components
{
	/// <summary>
	/// The player's tasks, which PlayerSave refreshes when its first-try flag changes.
	/// </summary>
	public class TaskManager
	{
		/// <summary>
		/// Brings the tasks up to date; no task is known yet, so there is nothing to refresh.
		/// </summary>
		public void Refresh()
		{
		}
	}
}
