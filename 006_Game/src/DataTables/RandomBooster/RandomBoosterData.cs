/*
 * Holds one random-booster row: a reward and weight, min/max ranges for amount and segments, and a
 * count for each booster kind. The JsonProperty attribute lets Json.NET fill the marked properties
 * even though their setters are private.
 */
using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.RandomBooster
{
    public class RandomBoosterData
    {
        public string Reward { private set; get; }
        public float Weight { private set; get; }
        [JsonProperty]
        public int MinAmount { private set; get; }
        [JsonProperty]
        public int MaxAmount { private set; get; }
        [JsonProperty]
        public int MinSegments { private set; get; }
        [JsonProperty]
        public int MaxSegments { private set; get; }
        [JsonProperty]
        public int RedBoosters { private set; get; }
        [JsonProperty]
        public int GreenBoosters { private set; get; }
        [JsonProperty]
        public int Lollipops { private set; get; }
        [JsonProperty]
        public int Leppers { private set; get; }
        [JsonProperty]
        public int Hammers { private set; get; }
        [JsonProperty]
        public int MultiHammers { private set; get; }
    }
}
