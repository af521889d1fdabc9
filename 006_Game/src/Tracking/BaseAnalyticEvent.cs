using Newtonsoft.Json.Linq;

namespace Game.Tracking
{
    public class BaseAnalyticEvent
    {
        public JObject eventData { get; private set; }

        public BaseAnalyticEvent(string eventEnum, JObject data)
        {
            // Null data starts an empty object; a given object is modified in place.
            eventData = data ?? new JObject();
        }

        public void AddParam(string key, JToken param)
        {
            // JObject.Add throws on an existing key, including a second timestamp.
            eventData.Add(new JProperty(key, param));
        }

        public void AddParams(JObject extraParams)
        {
            eventData.Merge(extraParams);
        }

        public long Timestamp
        {
            set
            {
                eventData.Add(new JProperty("timestamp", value));
            }
        }

        public void FinalizeEvent()
        {
        }
    }
}
