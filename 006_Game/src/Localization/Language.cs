using System.Globalization;

namespace Game.Localization
{
    public static class Language
    {
        /// <summary>
        /// The culture of the language the game is shown in.
        /// </summary>
        public static CultureInfo GetCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
