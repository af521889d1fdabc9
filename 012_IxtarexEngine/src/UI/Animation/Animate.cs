/*
 * Stores TweenSequences under arbitrary label objects and gives every sequence stored through it
 * one shared TweenCancellationToken, so a single Kill reaches them all. All IDictionary members
 * work on one private Dictionary. Storing through the indexer, Add or AddSequence attaches the
 * token, and the constructor sets the token before it adds any sequences passed in. The object
 * listens to its token's cancellation event, and both that event and Stop reset the current label
 * and sequence to null. Remove calls Stop when the removed label is the current one, and Clear
 * always calls it.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Animation
{
    public class Animate : IDictionary<object, TweenSequence>, ICollection<KeyValuePair<object, TweenSequence>>, IEnumerable<KeyValuePair<object, TweenSequence>>, IEnumerable
    {
        /// <summary>
        /// Created before the token is assigned, because the token setter walks these values.
        /// </summary>
        private Dictionary<object, TweenSequence> animations;

        private TweenSequence currentSequence;

        private object currentLabel;

        /// <summary>
        /// Non-null once the constructor has run, since the setter swaps null for a fresh token;
        /// Kill uses it without a check.
        /// </summary>
        private TweenCancellationToken cancellationToken;


        /// <summary>
        /// Reading an unknown label throws KeyNotFoundException. Writing an existing label replaces
        /// its sequence without stopping it, and the replaced sequence keeps the shared token.
        /// </summary>
        public TweenSequence this[object key]
        {
            get
            {
                return animations[key];
            }
            set
            {
                animations[key] = value;
                value.CancellationToken = cancellationToken;
            }
        }

        public object CurrentLabel { get { return currentLabel; } }

        public TweenSequence CurrentSequence { get { return currentSequence; } }

        /// <summary>
        /// The token every sequence is handed; setting it hands the new one to each.
        /// </summary>
        public TweenCancellationToken CancellationToken
        {
            set
            {
                // The null check covers the first assignment, from the constructor. Unsubscribing
                // first means a later cancellation of the old token no longer clears this object's
                // current label and sequence.
                if (cancellationToken != null)
                    cancellationToken.CancellationEvent -= CancellationToken_CancellationEvent;
                // The constructor passes null by default, so each Animate built without a token
                // gets its own new one.
                cancellationToken = value ?? new TweenCancellationToken();
                cancellationToken.CancellationEvent += CancellationToken_CancellationEvent;
                foreach (var sequence in animations.Values)
                    sequence.CancellationToken = cancellationToken;
            }
        }

        public ICollection<object> Keys { get { return animations.Keys; } }

        public ICollection<TweenSequence> Values { get { return animations.Values; } }

        public int Count { get { return animations.Count; } }

        public bool IsReadOnly { get { return false; } }

        /// <summary>
        /// Both arguments may be null. Example: new Animate(map) creates a fresh token, then stores
        /// each pair of map with that token attached.
        /// </summary>
        public Animate(Dictionary<object, TweenSequence> animationSequences = null, TweenCancellationToken cancellationToken = null)
        {
            animations = new Dictionary<object, TweenSequence>();
            CancellationToken = cancellationToken;
            if (animationSequences != null)
                AddSequences(animationSequences);
        }

        /// <summary>
        /// Goes through the indexer, so a label already present is overwritten rather than
        /// throwing; a null dictionary throws when enumerated.
        /// </summary>
        public void AddSequences(Dictionary<object, TweenSequence> animationSequences)
        {
            foreach (var pair in animationSequences)
                AddSequence(pair.Key, pair.Value);
        }

        /// <summary>
        /// A label given twice keeps the later sequence.
        /// </summary>
        public void AddSequence(object label, TweenSequence sequence)
        {
            this[label] = sequence;
        }

        /// <summary>
        /// Does nothing when no sequence is current; otherwise it stops the sequence before
        /// forgetting it, so a stopped sequence is not left recorded as current.
        /// </summary>
        public void Stop()
        {
            if (currentSequence != null)
            {
                currentSequence.Stop();
                currentSequence = null;
                currentLabel = null;
            }
        }

        /// <summary>
        /// The complete flag goes to the shared token unchanged; any reset of the current label
        /// comes from CancellationToken_CancellationEvent, not from this method.
        /// </summary>
        public void Kill(bool complete = false)
        {
            cancellationToken.Invoke(complete);
        }

        /// <summary>
        /// Every sequence holds the same token, so a kill ends the one playing; no sequence is
        /// current afterwards.
        /// </summary>
        private void CancellationToken_CancellationEvent(object sender, TweenCancellationEventArgs e)
        {
            currentSequence = null;
            currentLabel = null;
        }

        /// <summary>
        /// Unlike the indexer, Dictionary.Add throws ArgumentException for a label already present,
        /// and in that case the token is never attached to the new value.
        /// </summary>
        public void Add(object key, TweenSequence value)
        {
            animations.Add(key, value);
            value.CancellationToken = cancellationToken;
        }

        public void Add(KeyValuePair<object, TweenSequence> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Stop runs before the entries go, so the playing sequence is stopped while still
        /// referenced; cleared sequences keep the shared token.
        /// </summary>
        public void Clear()
        {
            Stop();
            animations.Clear();
        }

        public void CopyTo(KeyValuePair<object, TweenSequence>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<object, TweenSequence>>)animations).CopyTo(array, arrayIndex);
        }

        public bool ContainsKey(object key)
        {
            return animations.ContainsKey(key);
        }

        /// <summary>
        /// Uses currentLabel.Equals, so a label that is equal to the current one but a different
        /// object also stops it; returns false when the label is absent.
        /// </summary>
        public bool Remove(object key)
        {
            if (currentLabel != null && currentLabel.Equals(key))
                Stop();
            return animations.Remove(key);
        }

        public bool TryGetValue(object key, out TweenSequence value)
        {
            return animations.TryGetValue(key, out value);
        }

        bool ICollection<KeyValuePair<object, TweenSequence>>.Contains(KeyValuePair<object, TweenSequence> item)
        {
            return ((ICollection<KeyValuePair<object, TweenSequence>>)animations).Contains(item);
        }

        bool ICollection<KeyValuePair<object, TweenSequence>>.Remove(KeyValuePair<object, TweenSequence> item)
        {
            // The key-and-value check runs first, so a pair whose label exists with a different
            // sequence leaves both the entry and the current sequence untouched. A match goes
            // through Remove(object), which stops the playing sequence.
            return ((ICollection<KeyValuePair<object, TweenSequence>>)animations).Contains(item) && Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<object, TweenSequence>> GetEnumerator()
        {
            return animations.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return animations.GetEnumerator();
        }
    }
}
