using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Keeps the names of the installed DLCs whose content is cached for the online services.
	/// </summary>
	public class CaptainPlanetMounter
	{
		public static CaptainPlanetMounter Instance { get; } = new CaptainPlanetMounter();

		private readonly Dictionary<string, bool> cached = new Dictionary<string, bool>();

		public void Cache(string dlcName, bool mounted) => cached[dlcName] = mounted;

		public void ClearCache() => cached.Clear();
	}
}
