using System;
using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	/// <summary>
	/// Writes a Pint as its plain number and reads it back; a JSON null stays null.
	/// </summary>
	public class PintConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue((int)(Pint)value);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return reader.TokenType == JsonToken.Null ? null : new Pint(Convert.ToInt32(reader.Value));
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Pint);
		}
	}
}
