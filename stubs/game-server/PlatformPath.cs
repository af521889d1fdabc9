// Stand-in for the game server's addresses on the platform, a host that can't be had here: no
// user-data domain is known until one is set.
namespace Game.Utils
{
	public static class PlatformPath
	{
		public static string UserDataDomain { get; set; }
	}
}
