/*
 * Map save record whose string-to-string property has only a setter, so Json.NET reads it from
 * saves but never writes it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game.SaveData
{
    public class MapSaveData : BaseSaveData
    {
        private Dictionary<string, string> charactersOnMap;

        [JsonProperty("charactersOnMap")]
        public Dictionary<string, string> CharactersOnMap
        {
            set
            {
            }
        }
    }
}
