using System.Collections.Generic;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Counts the times each key is asked about, so a caller stops repeating an action once a key
    /// has been asked about more than once.
    /// </summary>
    [Component("Scripts/SpamControl")]
    public class SpamControl : Component
    {
        private readonly Dictionary<string, int> counts = new Dictionary<string, int>();

        public static SpamControl Instance => Find.First<SpamControl>();

        private const int kLimit = 1;

        /// <summary>
        /// Counts this ask; true once the key has been asked about more than once.
        /// </summary>
        public bool IsLimitReached(string key)
        {
            counts.TryGetValue(key, out int count);
            counts[key] = ++count;
            return count > kLimit;
        }
    }
}
