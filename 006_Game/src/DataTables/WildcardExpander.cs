using System.Collections.Generic;

namespace Game.DataTables
{
    /// <summary>
    /// Replaces the wildcards in the names of the game's data, each "{name}" by the value kept
    /// under its name.
    /// </summary>
    public class WildcardExpander
    {
        public static WildcardExpander Instance { get; } = new WildcardExpander();

        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        public string Expand(string text)
        {
            if (text == null)
                return null;
            foreach (var value in Values)
                text = text.Replace("{" + value.Key + "}", value.Value);
            return text;
        }
    }
}
