/*
 * Registry of master keys, each matched either exactly or by a regular expression. A cache maps
 * query strings to the master key they resolved to. Adding or removing a master key drops every
 * cached query that pointed to it, so stale results aren't returned.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
namespace Ixtarex.Engine
{
    public class NotificationKeySet
    {
        DictionaryQueryCache<string, string> ResultCache = new DictionaryQueryCache<string, string>();
        Dictionary<string, IEntry> Entries = new Dictionary<string, IEntry>();

        class StringEntry : IEntry
        {
            public StringEntry(string key)
            {
                Key = key;
            }

            public string Key { get; private set; }

            public bool Compare(string value)
            {
                return value == Key;
            }
        }

        class RegexEntry : IEntry
        {
            public RegexEntry(string key, string regex = null)
            {
                Key = key;
                // With no pattern, ".*" matches every string.
                Regex = new Regex(regex ?? ".*");
            }

            public string Key { get; private set; }

            public Regex Regex { get; private set; }

            public bool Compare(string value)
            {
                // IsMatch is unanchored, so the pattern "at" matches "cat"; a full match needs ^
                // and $.
                return Regex.IsMatch(value);
            }
        }

        interface IEntry
        {
            bool Compare(string value);
            string Key { get; }
        }

        public void Add(string masterKey, string regex = null)
        {
            IEntry entry;

            if (regex == null)
                entry = new StringEntry(masterKey);
            else
                entry = new RegexEntry(masterKey, regex);

            // Dictionary.Add throws on a duplicate master key, before the cache is touched.
            Entries.Add(masterKey, entry);
            ResultCache.RemoveResultKey(masterKey);
        }

        public void Remove(string masterKey)
        {
            // The check makes removing an unknown key a no-op; the cache is cleared for it anyway.
            if(Entries.ContainsKey(masterKey)){
                Entries.Remove(masterKey);
            }
            ResultCache.RemoveResultKey(masterKey);
        }
    }
}
