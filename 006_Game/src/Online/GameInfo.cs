using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// What the online component tells the server about the game install: where the save is
	/// kept, the device's OS version date and country, and whether the save ownership fix ran.
	/// </summary>
	public class GameInfo
	{
		public static GameInfo Instance { get; } = new GameInfo();

		/// <summary>
		/// Where the save is written; "override" is never a synchronised location.
		/// </summary>
		public string SaveLocation { get; set; } = "local";

		public string iosVersionDate { get; set; }

		public string iosCountry => PlatformInfo.CountryCode;

		public bool ExecutedOwnershipComunicationFix { get; set; }
	}
}
