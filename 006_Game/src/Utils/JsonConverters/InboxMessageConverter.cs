using System;
using Game.SaveData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Utils.JsonConverters
{
	public class InboxMessageConverter : JsonConverter
	{
		public override bool CanWrite { get; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }

		public override bool CanConvert(Type objectType)
		{
			return typeof(InboxMessage).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Reads a message as the kind its fields show: a data-center switch when it names a data
		/// center, a gift message when it carries gifts, else a plain message.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			JObject json = JObject.Load(reader);
			InboxMessage message;
			if (json["dataCenterName"] != null)
			{
				message = new DataCenterMessage();
			}
			else if (json["gifts"] != null)
			{
				message = new TunaInboxMessage();
			}
			else
			{
				message = new InboxMessage();
			}

			serializer.Populate(json.CreateReader(), message);
			return message;
		}
	}
}
