/*
 * Debug cheat that sets the game language from a fixed list of codes, through the localization
 * component on the current world's root.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using System.Collections.Generic;

namespace Game.Localization
{
    public static class LanguageCheats
    {
        /// <summary>
        /// Builds a new dictionary on each read; each key maps to the same code, and the parameter
        /// attribute below names this property as the choices.
        /// </summary>
        public static Dictionary<string, object> LanguageCodesParam => new Dictionary<string, object>
        {
            { "ja" , "ja"},
            { "zh" , "zh"},
            { "fr" , "fr"},
            { "it" , "it"},
            { "de" , "de"},
            { "es" , "es"},
            { "id" , "id"},
            { "ru" , "ru"},
            { "ko" , "ko"},
            { "tr" , "tr"},
            { "en" , "en"},
            { "default" , "default"}
        };

        /// <summary>
        /// Read on every call, so it follows the application's current world.
        /// </summary>
        private static World World => GameApplication.Instance.World;

        [Debug("Debug")]
        public static void SetLanguage([DebugMethodParam("LanguageCodesParam")] string languageCode)
        {
            World.Root.FindComponent<LocalizationComponent>().SetLanguage(languageCode);
        }
    }
}
