using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Components;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
    /// <summary>
    /// Readonly fields can only be assigned in a constructor.
    /// </summary>
    public class MultilingualString
    {
        public MultilingualString(JObject json)
        {

        }
        private readonly LocalizationFormatterComponent localizationFormatter;

        private readonly LocalizationComponent localization;

        private readonly IReadOnlyDictionary<string, string> texts;
    }
}
