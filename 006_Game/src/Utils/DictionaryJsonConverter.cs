using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Utils
{
    /// <summary>
    /// Writes a dictionary as an array of {"Key", "Value"} pairs, so that keys which are objects
    /// (such as inventory items) are written by the serializer like any other value, and reads it
    /// back into the property's dictionary type. Keys typed as an interface are written and read
    /// through the key converter that the property names.
    /// </summary>
    public class DictionaryJsonConverter : JsonConverter
    {
        private readonly JsonConverter keyConverter;

        public DictionaryJsonConverter()
        {
        }

        public DictionaryJsonConverter(Type keyConverterType)
        {
            this.keyConverter = (JsonConverter)Activator.CreateInstance(keyConverterType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Key");
                if (this.keyConverter != null)
                    this.keyConverter.WriteJson(writer, entry.Key, serializer);
                else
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
            {
                var key = this.keyConverter != null
                    ? this.keyConverter.ReadJson(pair["Key"].CreateReader(), arguments[0], null, serializer)
                    : pair["Key"].ToObject(arguments[0], serializer);
                dictionary[key] = pair["Value"].ToObject(arguments[1], serializer);
            }
            return dictionary;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary).IsAssignableFrom(objectType) && objectType.IsGenericType;
        }
    }
}
