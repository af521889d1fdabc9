using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class InventoryItemConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
	}
}
