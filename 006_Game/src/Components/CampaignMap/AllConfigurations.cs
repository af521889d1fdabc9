using System.Collections.Generic;
using System.Globalization;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The configurations by type, each a set of named parameters.
    /// </summary>
    public class AllConfigurations : Component
    {
        private readonly Dictionary<ConfigType, Configuration> configurations = new Dictionary<ConfigType, Configuration>();

        public Configuration GetConfiguration(ConfigType type)
        {
            if (!configurations.TryGetValue(type, out var configuration))
            {
                configurations[type] = configuration = new Configuration();
            }
            return configuration;
        }

        public class Configuration
        {
            public ParameterSet Parameters { get; } = new ParameterSet();
        }

        public class ParameterSet : Dictionary<string, string>
        {
            /// <summary>
            /// Null when the parameter is not set.
            /// </summary>
            public string GetParameterAsString(string name)
            {
                return TryGetValue(name, out var value) ? value : null;
            }

            /// <summary>
            /// 0 when the parameter is not set.
            /// </summary>
            public float GetParameterAsFloat(string name)
            {
                return TryGetValue(name, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
            }
        }
    }
}
