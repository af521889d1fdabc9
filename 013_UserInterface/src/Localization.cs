using Ixtarex.Engine;

namespace UserInterface
{
    /// <summary>
    /// Texts of string ids in the language shown, for the screens and clips that set their texts
    /// in code.
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// The text of the string id in the language shown, from the string tables of the game
        /// definition's localization formatter, as the engine reads them; null when no table holds it.
        /// </summary>
        public static string Get(string key)
        {
            LocalizationFormatterComponent formatter = GameApplication.Instance?.GameDefinition?.GetComponent<LocalizationFormatterComponent>();
            return formatter?.GetString(new LocId(key), LocalizationManager.MainLanguage);
        }
    }
}
