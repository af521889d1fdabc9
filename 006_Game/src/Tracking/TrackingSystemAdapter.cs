using System.Collections.Generic;

namespace Game.Tracking
{
    /// <summary>
    /// Builds the game's tracking events in the form the tracking system takes them: a path of
    /// segments joined by '/', and the parameters by name.
    /// </summary>
    public static class TrackingSystemAdapter
    {
        public const string kCharacterGoldCompensation = "CharacterGoldCompensation";
        public const string kAmount = "Amount";

        public class UriBuilder
        {
            private readonly List<string> segments = new List<string>();

            public UriBuilder Segment(string segment)
            {
                segments.Add(segment);
                return this;
            }

            public override string ToString() => string.Join("/", segments);
        }

        public class ParametersBuilder
        {
            private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

            public ParametersBuilder Add(string name, object value)
            {
                parameters[name] = value;
                return this;
            }

            public Dictionary<string, object> ToDictionary() => new Dictionary<string, object>(parameters);
        }
    }
}
