using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine.Notifications
{
    /// <summary>
    /// The schedule configs a Scheduler knows, found by key: a config whose Key is the key, else
    /// the first whose Regex matches it.
    /// </summary>
    public class RuleSet<TConfig>
        where TConfig : ScheduleConfig
    {
        readonly List<TConfig> configs = new List<TConfig>();

        public void Add(TConfig config)
        {
            configs.Add(config);
        }

        /// <summary>
        /// The config for key, or null when none has that key or matches it.
        /// </summary>
        public TConfig Find(string key)
        {
            if (key == null)
                return null;
            TConfig found = configs.Find(config => config.Key == key);
            return found ?? configs.Find(config => !string.IsNullOrEmpty(config.Regex) && Regex.IsMatch(key, config.Regex));
        }
    }
}
