// Stand-in for the analytics service's player registry (see Analytics), a host that can't be had
// here: no player is registered with it.
namespace Ixtarex.Analytics
{
	public class AnalyticsManager
	{
		public static AnalyticsManager Instance { get; } = new AnalyticsManager();

		public bool PlayerIsRegistered()
		{
			return false;
		}
	}
}
