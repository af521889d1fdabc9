using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.DataTables
{
    /// <summary>
    /// One cell of a reward pool table's row: a row is the reward's id and its amount.
    /// </summary>
    [JsonConverter(typeof(Converter))]
    public class RewardData
    {
        public RewardData(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture);

        private class Converter : JsonConverter<RewardData>
        {
            public override RewardData ReadJson(JsonReader reader, Type objectType, RewardData existingValue, bool hasExistingValue, JsonSerializer serializer) =>
                new RewardData((JToken.Load(reader) as JValue)?.Value);

            public override void WriteJson(JsonWriter writer, RewardData value, JsonSerializer serializer) =>
                serializer.Serialize(writer, value.Value);
        }
    }
}
