/*
 * Holds one text in several languages, read from a JSON object whose property names are language
 * codes and whose values are the texts. It converts implicitly to the text for the language the
 * localization component reports as current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
    public class MultilingualString
    {
        public MultilingualString(JObject json)
        {
            localization = Find.First<LocalizationComponent>();
            // A null json gives an empty dictionary, so every later conversion of this text yields
            // null.
            texts = json?.Properties().ToDictionary(property => property.Name, property => (string)property.Value) ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// The text in the game's current language; null when it has none in that language.
        /// </summary>
        public static implicit operator string(MultilingualString text)
        {
            // A null text, no localization component or a null language leaves the code null, and
            // the conversion then returns null.
            string code = text?.localization?.Culture.Language?.LanguageCode;
            return code != null && text.texts.TryGetValue(code, out string value) ? value : null;
        }
        private readonly LocalizationFormatterComponent localizationFormatter;

        private readonly LocalizationComponent localization;

        private readonly IReadOnlyDictionary<string, string> texts;
    }
}
