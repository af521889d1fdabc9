/*
 * Two-way cache: Results maps each query to its result, and ReverseLookup maps each result to the
 * set of queries that produced it. Dropping a result therefore drops every query cached for it in
 * one step. Every operation takes the same lock, so calls from different threads run one at a
 * time.
 */
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public class DictionaryQueryCache<TQueryKey, TResultValue>
    {
        Dictionary<TQueryKey, TResultValue> Results = new Dictionary<TQueryKey, TResultValue>();
        Dictionary<TResultValue, HashSet<TQueryKey>> ReverseLookup = new Dictionary<TResultValue, HashSet<TQueryKey>>();
        
        object _lock = new object();

        public void Add(TQueryKey queryKey, TResultValue resultKey)
        {
            lock (_lock)
            {
                HashSet<TQueryKey> set;
                if (!ReverseLookup.TryGetValue(resultKey, out set))
                    set = new HashSet<TQueryKey>();
                // Creates the set on a result's first query and adds to it on later ones.
                set.Add(queryKey);
                ReverseLookup[resultKey] = set;
                // Dictionary.Add throws if this query key is already cached.
                Results.Add(queryKey, resultKey);
            }
        }

        public void RemoveResultKey(TResultValue resultKey)
        {
            lock (_lock)
            {
                HashSet<TQueryKey> set;
                if (!ReverseLookup.TryGetValue(resultKey, out set))
                    return;
                // For example, with queries "a" and "b" both giving "X", RemoveResultKey("X")
                // removes both from Results.
                foreach (var queryKey in set)
                    Results.Remove(queryKey);
                ReverseLookup.Remove(resultKey);
            }
        }

        public void RemoveQueryKey(TQueryKey queryKey)
        {
            lock (_lock)
            {
                Results.Remove(queryKey);
                // A query can sit in any result's set, so every set is searched.
                foreach (var reverseLookuKeyValue in ReverseLookup)
                    reverseLookuKeyValue.Value.Remove(queryKey);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                Results.Clear();
                ReverseLookup.Clear();
            }
        }
    }
}
