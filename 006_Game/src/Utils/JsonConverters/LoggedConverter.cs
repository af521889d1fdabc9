using Ixtarex.CaptainPlanet;
using Ixtarex.Logs;
using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class LoggedConverter : JsonConverter
	{
		/// <summary>
		/// The wrapped converter is fixed once constructed.
		/// </summary>
		private readonly JsonConverter innerConverter;

		public LoggedConverter(JsonConverter innerConverter) { }

		public override bool CanRead { get; }

		public override bool CanWrite { get; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
	}
}
