using System;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Utils.JsonConverters
{
	public class Vector3Converter : JsonConverter
	{
		/// <summary>
		/// Written as {"x": .., "y": .., "z": ..}: only the components, not the engine's other
		/// members of the same value.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var v = (Vector3)value;
			new JObject { ["x"] = v.X, ["y"] = v.Y, ["z"] = v.Z }.WriteTo(writer);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var jo = JObject.Load(reader);
			return new Vector3((float)jo["x"], (float)jo["y"], (float)jo["z"]);
		}

		public override bool CanConvert(Type objectType) => objectType == typeof(Vector3);
	}
}
