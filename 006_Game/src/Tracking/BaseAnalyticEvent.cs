/*
 * Collects an analytics event's parameters in a JSON object and passes them, keyed by name, to the
 * tracking manager when the event is finalized.
 */
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game.Tracking
{
    public class BaseAnalyticEvent
    {
        public JObject eventData { get; private set; }

        private readonly string eventName;

        public BaseAnalyticEvent(string eventEnum, JObject data)
        {
            eventName = eventEnum;
            // A null data argument starts the event with no parameters.
            eventData = data ?? new JObject();
        }

        public void AddParam(string key, JToken param)
        {
            // Adding a key that is already present throws, so each key can be added only once.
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
                // Goes through the same Add call, so it throws if a timestamp is already present.
                eventData.Add(new JProperty("timestamp", value));
            }
        }

        /// <summary>
        /// Reports the event, with its data as parameters, under its name.
        /// </summary>
        public void FinalizeEvent()
        {
            TrackingManager.Track(eventName, eventData.Properties().ToDictionary(property => property.Name, property => (object)property.Value));
        }
    }
}
