using Ixtarex.Logs;
using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class QuestConverter : JsonConverter
	{
		public override bool CanWrite { get; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
	}
}
