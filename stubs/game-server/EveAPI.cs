// Stand-in for the client of the game's online-events server (EVE), a host that can't be had
// here: it calls no server. It keeps the endpoints, campaign tags and client description that the
// online component hands it, for the run.
namespace Game.Online
{
	public static class EveAPI
	{
		public static string eveLogin;

		public static string eveUrl;

		public static string eveCurrentCampaign;

		public static string[] activeCampaignTags = new string[0];

		public static string gameVersion;

		public static string osName;

		public static string screenLayout;
	}
}
