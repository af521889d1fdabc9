using Game.Components;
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
        /// The text of the string id in the language shown, from the string tables of the game's
        /// localization formatter (as a button's label id is read); null when no table holds it.
        /// </summary>
        public static string Get(string key)
        {
            LocalizationFormatterComponent formatter = Find.First<LocalizationFormatterComponent>();
            return formatter?.GetString(new LocId(key), LocalizationManager.MainLanguage);
        }
    }
}
