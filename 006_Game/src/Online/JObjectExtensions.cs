using Newtonsoft.Json.Linq;

namespace Game.Online
{
    /// <summary>
    /// Reads of the server's JSON answers.
    /// </summary>
    public static class JObjectExtensions
    {
        /// <summary>
        /// The object under key, or null when the key is absent or holds no object.
        /// </summary>
        public static JObject GetJObject(this JObject json, string key)
        {
            return json[key] as JObject;
        }
    }
}
