using Ixtarex.Engine;

namespace UserInterface.Components
{
    /// <summary>
    /// The strings of a screen: looked up in the string tables of the world its stage belongs to
    /// (the game's world while it is off stage), in the language shown.
    /// </summary>
    public class MenuLocalization
    {
        private readonly UIMenu menu;

        public MenuLocalization(UIMenu menu)
        {
            this.menu = menu;
        }

        private GameObject Root
        {
            get { return (this.menu.Stage?.World ?? GameApplication.Instance?.World)?.Root; }
        }

        /// <summary>
        /// The text of a string id; null when no table holds it.
        /// </summary>
        public string GetString(string stringId)
        {
            var formatter = this.Root?.GetComponentInChildren<LocalizationFormatterComponent>();
            return formatter?.GetString(new LocId(stringId), LocalizationManager.MainLanguage);
        }

        /// <summary>
        /// Raised when the world's localization changes the language shown.
        /// </summary>
        public event LocalizationComponent.LanguageChangedHandler AnyLanguageChanged
        {
            add
            {
                var localization = this.Root?.GetComponentInChildren<LocalizationComponent>();
                if (localization != null)
                {
                    localization.LanguageChanged += value;
                }
            }
            remove
            {
                var localization = this.Root?.GetComponentInChildren<LocalizationComponent>();
                if (localization != null)
                {
                    localization.LanguageChanged -= value;
                }
            }
        }
    }
}
