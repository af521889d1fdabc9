using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Ixtarex.CaptainPlanet
{
    /// <summary>
    /// The application's manifest as the online services read it.
    /// </summary>
    public class Manifest
    {
        /// <summary>
        /// The codes of the languages the game supports: those its game definition declares
        /// (LanguageInfo.Supported).
        /// </summary>
        public IEnumerable<string> GetSupportedLanguages()
        {
            return LanguageInfo.Languages.Where(language => language.Supported).Select(language => language.LanguageCode);
        }
    }
}
