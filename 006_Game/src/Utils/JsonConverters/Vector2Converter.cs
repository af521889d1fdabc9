using System;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Utils.JsonConverters
{
	public class Vector2Converter : JsonConverter
	{
		/// <summary>
		/// Written as {"x": .., "y": ..}: only the components, not the engine's other
		/// members of the same value.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var v = (Vector2)value;
			new JObject { ["x"] = v.X, ["y"] = v.Y }.WriteTo(writer);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var jo = JObject.Load(reader);
			return new Vector2((float)jo["x"], (float)jo["y"]);
		}

		public override bool CanConvert(Type objectType) => objectType == typeof(Vector2);
	}
}
