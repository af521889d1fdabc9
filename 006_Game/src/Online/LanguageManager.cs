using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// The language and country the online session reports: the game's selected language and the
	/// device's country.
	/// </summary>
	public class LanguageManager
	{
		public static LanguageManager Instance { get; } = new LanguageManager();

		public string GetSelectedLanguage()
		{
			return LocalizationManager.MainLanguage?.LanguageCode;
		}

		public string GetCountry()
		{
			return PlatformInfo.CountryCode;
		}
	}
}
