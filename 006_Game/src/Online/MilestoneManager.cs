namespace Game.Online
{
	/// <summary>
	/// The milestones, watched by the online component's watcher.
	/// </summary>
	public class MilestoneManager
	{
		public static MilestoneManager Instance { get; } = new MilestoneManager();

		public WatcherComponent m_watcherComponent;
	}
}
