using Ixtarex.Logs;
using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class QuestConverter : JsonConverter
	{
		public override bool CanWrite { get; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }

		public override bool CanConvert(System.Type objectType)
		{
			return typeof(Game.Scripts.Quests.Quest).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Reads a saved quest as the factory makes the quest of its row in the quests' table (its
		/// QuestId) for its character, then with the progress saved in it. A quest whose row the
		/// table no longer holds is read as none (null).
		/// </summary>
		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var json = Newtonsoft.Json.Linq.JObject.Load(reader);
			Game.DataTables.Quests.QuestData data = null;
			Game.Components.Find.First<Game.DataTables.QuestsDataTable>()?.Quests?.TryGetValue((string)json[Game.Scripts.Quests.Quest.k_QuestId], out data);
			Game.Scripts.Quests.Quest quest = data == null ? null : Game.Components.QuestFactory.New(data, (string)json[Game.Scripts.Quests.Quest.k_CharacterId]);
			if (quest == null)
			{
				Log.Warning("Quests", "The saved quest " + json[Game.Scripts.Quests.Quest.k_QuestId] + " is in no quest table");
				return null;
			}

			serializer.Populate(json.CreateReader(), quest);
			return quest;
		}
	}
}
