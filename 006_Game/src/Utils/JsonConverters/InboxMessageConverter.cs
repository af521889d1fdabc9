using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class InboxMessageConverter : JsonConverter
	{
		public override bool CanWrite { get; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
	}
}
