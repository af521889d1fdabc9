using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A SequenceContext holds all SequenceProperties which values may shared
    /// between blocks
    /// </summary>
    public class SequenceContext
    {
        public Dictionary<string, object> GlobalVariables
        {
            get;
            private set;
        }
        private int refCount;

        /// <summary>
        /// Contexts keyed by sequence file name; the rename handler below moves entries between
        /// keys.
        /// </summary>
        public static ConcurrentDictionary<string, SequenceContext> SequenceContextDict = new ConcurrentDictionary<string, SequenceContext>();


        // Called whenever a sequence file name changes to try to recover the previous sequence context
        public static void OnSequenceFileNameChanged(string newName, string oldName)
        {
            // Moves the context only if oldName had an entry; a null newName just drops it.
            if(oldName != null && SequenceContextDict.TryRemove(oldName, out SequenceContext context) && newName != null)
                SequenceContextDict[newName] = context;
        }

        public void AddRef()
        {
            refCount++;
        }

        public void RemoveRef()
        {
            SequenceContext sc;

            refCount--;

            // Only the exact step to zero removes this context, under every key it holds;
            // ConcurrentDictionary allows removal during enumeration.
            if (refCount == 0)
            {
                foreach (KeyValuePair<string, SequenceContext> entry in SequenceContextDict)
                {
                    if (entry.Value == this)
                        SequenceContextDict.TryRemove(entry.Key, out sc);
                }
            }
        }
    }
}
