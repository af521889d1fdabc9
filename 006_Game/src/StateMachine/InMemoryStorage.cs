using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game.StateMachine
{
    /// <summary>
    /// Values kept in memory for an object, by key, for as long as the object lives (a stage's
    /// commands, its state stream).
    /// </summary>
    public static class InMemoryStorage
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> values =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        /// <summary>
        /// The value kept for the owner under the key; null when none is.
        /// </summary>
        public static object Get(object owner, string key = "")
        {
            return values.TryGetValue(owner, out var ownerValues) && ownerValues.TryGetValue(key, out var value) ? value : null;
        }

        public static void Set(object owner, object value, string key = "")
        {
            values.GetOrCreateValue(owner)[key] = value;
        }
    }
}
