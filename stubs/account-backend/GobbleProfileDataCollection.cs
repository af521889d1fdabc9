// Stand-in for the account backend's profile store, a host that can't be had here: the player
// has a profile with no identity, no name and no newly confirmed account.
namespace Ixtarex.GoBackend721
{
	public class GobbleProfileDataCollection
	{
		public static GobbleProfileDataCollection Instance { get; } = new GobbleProfileDataCollection();

		public GobbleProfileData GobbleProfileData { get; } = new GobbleProfileData();
	}
}
