using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The map's bounds, as named values (a radius, ...).
    /// </summary>
    public class BoundingBox : Component
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public void Alter(string key, float value)
        {
            values[key] = value;
        }
    }
}
