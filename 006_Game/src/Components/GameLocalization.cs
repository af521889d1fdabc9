using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// The game's localization settings.
	/// </summary>
	public static class GameLocalization
	{
		/// <summary>
		/// The code of the language the game falls back on: English, as the engine's.
		/// </summary>
		public static readonly string DefaultLanguage = LanguageInfo.English.LanguageCode;
	}
}
