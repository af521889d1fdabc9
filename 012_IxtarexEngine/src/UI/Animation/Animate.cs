using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Animation
{
    /// <summary>
    /// Named animation sequences. Keys are object, so lookup uses the key's Equals and GetHashCode.
    /// Boxed numbers and strings match by value; other reference types without overrides match only
    /// the same instance.
    /// </summary>
    public class Animate : IDictionary<object, TweenSequence>, ICollection<KeyValuePair<object, TweenSequence>>, IEnumerable<KeyValuePair<object, TweenSequence>>, IEnumerable
    {
        private Dictionary<object, TweenSequence> animations;

        private TweenSequence currentSequence;

        private object currentLabel;

        private TweenCancellationToken cancellationToken;


        public TweenSequence this[object key]
        {
            set
            {
            }
        }

        public object CurrentLabel { get; }

        public TweenSequence CurrentSequence { get; }

        public TweenCancellationToken CancellationToken
        {
            set
            {
            }
        }

        public ICollection<object> Keys { get; }

        public ICollection<TweenSequence> Values { get; }

        public int Count { get; }

        public bool IsReadOnly { get; }

        /// <summary>
        /// Both arguments are optional and default to null.
        /// </summary>
        public Animate(Dictionary<object, TweenSequence> animationSequences = null, TweenCancellationToken cancellationToken = null)
        {
        }

        public void AddSequences(Dictionary<object, TweenSequence> animationSequences)
        {
        }

        public void AddSequence(object label, TweenSequence sequence)
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// complete defaults to false.
        /// </summary>
        public void Kill(bool complete = false)
        {
        }

        private void CancellationToken_CancellationEvent(object sender, TweenCancellationEventArgs e)
        {
        }

        public void Add(object key, TweenSequence value)
        {
        }

        public void Add(KeyValuePair<object, TweenSequence> item)
        {
        }

        public void Clear()
        {
        }

        public void CopyTo(KeyValuePair<object, TweenSequence>[] array, int arrayIndex)
        {
        }
    }
}
