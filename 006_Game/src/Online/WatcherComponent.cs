using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// The online component's watcher, which the milestones are handed.
	/// </summary>
	public class WatcherComponent : Component
	{
	}
}
