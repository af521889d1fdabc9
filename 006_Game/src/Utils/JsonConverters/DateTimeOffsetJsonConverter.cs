using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class DateTimeOffsetJsonConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
	}
}
