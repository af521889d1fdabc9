using System;
using System.Linq;
using System.Reflection;
using Game.SocialEvents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Utils.JsonConverters
{
	public class SocialEventConverter : JsonConverter
	{
		public override bool CanWrite { get; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }

		public override bool CanConvert(Type objectType)
		{
			return typeof(SocialEvent).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Reads an event as the class whose BackEndEvent names its "Type", filled as the server's
		/// event JSON fills it (Init), then with the progress saved in it. A type that no class
		/// names is logged and read as null.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			JObject json = JObject.Load(reader);
			string eventType = (string)json[SocialEvent.k_EventType];
			Type type = typeof(SocialEvent).Assembly.GetTypes()
				.FirstOrDefault(t => !t.IsAbstract && objectType.IsAssignableFrom(t) && t.GetCustomAttribute<BackEndEventAttribute>()?.EventType == eventType);
			if (type == null)
			{
				Ixtarex.Logs.Log.Warning("No event class is made for the server's event type " + eventType);
				return null;
			}

			SocialEvent socialEvent = (SocialEvent)Activator.CreateInstance(type, true);
			socialEvent.Init(json);
			serializer.Populate(json.CreateReader(), socialEvent);
			return socialEvent;
		}
	}
}
