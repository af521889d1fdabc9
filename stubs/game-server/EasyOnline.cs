// Stand-in for the online SDK's player-profile store on the game server, a host that can't be
// had here: it sends nothing. The profile properties the game sets are kept for the run, with the
// credential and encoding they were set under.
using System.Collections.Generic;

namespace Game.Online
{
	public class EasyOnline
	{
		public enum ECredentialType
		{
			CT_KEEP,
			CT_SCREEN_NAME,
			CT_NS_LEADERBOARD
		}

		public enum EEncodingType
		{
			ET_NULL,
			ET_INDEXED
		}

		public static EasyOnline Instance { get; } = new EasyOnline();

		public string TAG_LEVEL = "level";

		public string TAG_RATE = "rate";

		public string TAG_LEVEL_START = "level_start";

		public string TAG_LEVEL_END = "level_end";

		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		/// <summary>
		/// The profile properties set so far, by key.
		/// </summary>
		public IReadOnlyDictionary<string, object> Properties => properties;

		/// <summary>
		/// The value that pins a level property to the given level attempt.
		/// </summary>
		public int PinLevel(int attempt)
		{
			return attempt;
		}

		public void SetProperty(string key, object value, ECredentialType credentialType, EEncodingType encodingType)
		{
			properties[key] = value;
		}
	}
}
