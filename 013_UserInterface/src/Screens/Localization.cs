using Ixtarex.Engine;

namespace UserInterface
{
	/// <summary>
	/// The screens' text lookup: the text of a string id in the language shown, from the string tables
	/// of the running world's LocalizationFormatterComponent (read as Button.GetString reads them).
	/// </summary>
	public static class Localization
	{
		/// <summary>
		/// Null when no world runs, the world has no formatter, or no table holds the id.
		/// </summary>
		public static string Get(string stringId)
		{
			var formatter = GameApplication.Instance?.World?.Root?.GetComponentInChildren<LocalizationFormatterComponent>();
			return formatter?.GetString(new LocId(stringId), LocalizationManager.MainLanguage);
		}
	}
}
