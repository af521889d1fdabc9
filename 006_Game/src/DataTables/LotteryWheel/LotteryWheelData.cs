/*
 * Holds one lottery wheel row read from JSON: its setup name, a reward and amount, a chance
 * weight, a segment, amount and segment ranges, and a ReplaceMethod.
 */
using Game.Components;
using Ixtarex.Engine;
using Game.Online;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.DataTables.LotteryWheel
{
    public class LotteryWheelData
    {
        /// <summary>
        /// [JsonProperty] lets Json.NET fill these private setters when reading.
        /// </summary>
        [JsonProperty]
        public string RewardSetup { private set; get; }
        [JsonProperty]
        public string Reward { private set; get; }
        [JsonProperty]
        public int RewardAmount { get; private set; }
        [JsonProperty]
        public float RewardChanceWeight { private set; get; }
        [JsonProperty]
        public int WheelSegment { private set; get; }
        /// <summary>
        /// Read-only alias of RewardSetup, with no JSON property of its own.
        /// </summary>
        public string SetupName => RewardSetup;
        [JsonProperty]
        public int MinAmount { private set; get; }
        [JsonProperty]
        public int MaxAmount { private set; get; }
        [JsonProperty]
        public int MinSegments { private set; get; }
        [JsonProperty]
        public int MaxSegments { private set; get; }
        /// <summary>
        /// Read-only alias of RewardChanceWeight, with no JSON property of its own.
        /// </summary>
        public float Odds => RewardChanceWeight;
        [JsonProperty]
        public ReplaceMethod ReplaceSegmentsFrom { private set; get; }
    }
}
