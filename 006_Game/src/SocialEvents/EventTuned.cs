using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
	/// <summary>
	/// Fills events from the server's event JSON and keeps each event's template texts by tag,
	/// template id and language.
	/// </summary>
	public static class EventTuned
	{
		private static readonly Dictionary<(string Tag, string TemplateId, LanguageCode Language), JToken> templates = new Dictionary<(string, string, LanguageCode), JToken>();

		/// <summary>
		/// Sets the [JsonProperty] members of the target that the JSON names; the others keep their values.
		/// </summary>
		public static void DeserializeObject(object target, string json)
		{
			JsonConvert.PopulateObject(json, target);
		}

		public static void DeserializeTemplate(string tag, string templateId, JToken template, LanguageCode language)
		{
			templates[(tag, templateId, language)] = template;
		}
	}
}
