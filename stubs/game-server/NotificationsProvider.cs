// Stand-in for the game server's push-notification service, a host that can't be had here: it
// sends nothing, so no device token is ever taken (every upload answers false).
using System.Threading.Tasks;

namespace Game.Components.Notifications
{
	public class NotificationsProvider
	{
		public Task<bool> UploadDeviceToken(string domain, string token)
		{
			return Task.FromResult(false);
		}
	}
}
