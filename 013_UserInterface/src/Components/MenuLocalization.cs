using Game.Components;
using Ixtarex.Engine;

namespace UserInterface.Components
{
    /// <summary>
    /// The strings of a screen in the language shown, and the news that the language changed.
    /// </summary>
    public class MenuLocalization
    {
        /// <summary>
        /// The text of a string id; null when no table holds it.
        /// </summary>
        public string GetString(string stringId)
        {
            return Localization.Get(stringId);
        }

        /// <summary>
        /// Raised when the game's localization changes the language shown.
        /// </summary>
        public event LocalizationComponent.LanguageChangedHandler AnyLanguageChanged
        {
            add
            {
                var localization = Find.First<LocalizationComponent>();
                if (localization != null)
                {
                    localization.LanguageChanged += value;
                }
            }
            remove
            {
                var localization = Find.First<LocalizationComponent>();
                if (localization != null)
                {
                    localization.LanguageChanged -= value;
                }
            }
        }
    }
}
