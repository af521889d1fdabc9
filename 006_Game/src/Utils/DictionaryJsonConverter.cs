using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Utils
{
    /// <summary>
    /// Writes a dictionary as an array of {"Key", "Value"} pairs, so that keys which are objects
    /// (such as inventory items) are written by the serializer like any other value, and reads it
    /// back into the property's dictionary type.
    /// </summary>
    public class DictionaryJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Key");
                serializer.Serialize(writer, entry.Key);
                writer.WritePropertyName("Value");
                serializer.Serialize(writer, entry.Value);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var arguments = objectType.GetGenericArguments();
            var dictionary = (IDictionary)Activator.CreateInstance(objectType);
            foreach (var pair in JArray.Load(reader))
                dictionary[pair["Key"].ToObject(arguments[0], serializer)] = pair["Value"].ToObject(arguments[1], serializer);
            return dictionary;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary).IsAssignableFrom(objectType) && objectType.IsGenericType;
        }
    }
}
