// Stand-in for the account backend's connection (see GobbleProfileDataCollection): the player is
// never logged in to the backend, and no connection error is held.
using System.Threading.Tasks;

namespace Ixtarex.GoBackend721
{
	public class ConnectionManager
	{
		public static ConnectionManager Instance { get; } = new ConnectionManager();

		public bool IsError { get; private set; }

		public Task<bool> IsLoggedIn()
		{
			return Task.FromResult(false);
		}
	}
}
