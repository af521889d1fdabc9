using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.TemplateReaders
{
	public class TemplateReader
	{
		[System.ObsoleteAttribute]
		public JToken JToken { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TemplateReader(JToken jToken)
		{
			// When given an array, only its first element is used and the rest are ignored.
			if (jToken is JArray jArray)
				JToken = jArray[0];
			else
				JToken = jToken;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Populate(JToken jToken, object obj)
		{
			// PopulateObject overwrites only the members named in the JSON; the others keep their
			// current values.
			var json = jToken.ToString();
			JsonConvert.PopulateObject(json, obj);
			Log.Debug(nameof(Game), $"TEST - {obj}");
		}
	}
}
