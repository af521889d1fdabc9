using System;
using Game.Items;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Utils.JsonConverters
{
	/// <summary>
	/// Writes an inventory item as its class and its id, and reads it back into a new item of that
	/// class: an item is known by its id (fixed in its class, or set for table rows such as
	/// characters and avatars).
	/// </summary>
	public class InventoryItemConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var item = (IInventoryItem)value;
			writer.WriteStartObject();
			writer.WritePropertyName("Type");
			writer.WriteValue(item.GetType().FullName);
			writer.WritePropertyName("Id");
			writer.WriteValue(item.Id);
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			var entry = JObject.Load(reader);
			var type = typeof(IInventoryItem).Assembly.GetType((string)entry["Type"], true);
			var item = (IInventoryItem)Activator.CreateInstance(type, true);
			var id = type.GetProperty("Id");
			if (id != null && id.CanWrite)
				id.SetValue(item, (string)entry["Id"]);
			return item;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(IInventoryItem).IsAssignableFrom(objectType);
		}
	}
}
