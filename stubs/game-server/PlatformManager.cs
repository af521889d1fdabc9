// Stand-in for the platform's server directory (Pandora), a host that can't be had here: its
// address is a reserved name that never resolves, so nothing is ever called through it.
namespace Game.Online
{
	public static class PlatformManager
	{
		public static string PandoraUrl { get; set; } = "http://pandora.invalid/";
	}
}
