using System.Collections.Generic;

namespace UserInterface.Redirections
{
    /// <summary>
    /// The redirections waiting to be followed, one at a time: the current one is handed to the UI
    /// root, and Next moves on to the following one (as pushing a redirected popup does).
    /// </summary>
    public class RedirectionManager
    {
        private readonly Queue<Redirection> pending = new Queue<Redirection>();

        public static RedirectionManager Instance { get; } = new RedirectionManager();

        public Redirection Current { get; private set; }

        /// <summary>
        /// Queues the redirection; it is followed once those before it are done.
        /// </summary>
        public void Redirect(Redirection redirection)
        {
            this.pending.Enqueue(redirection);
        }

        /// <summary>
        /// Follows the next redirection when none is being followed; with recurring, also when one
        /// is.
        /// </summary>
        public void Redirect(bool recurring = false, bool performTransition = false)
        {
            if (this.Current == null || recurring)
                this.Next();
        }

        /// <summary>
        /// Ends the current redirection and follows the next one, if any.
        /// </summary>
        public void Next()
        {
            this.Current = this.pending.Count > 0 ? this.pending.Dequeue() : null;
            if (Root.Instance != null)
                Root.Instance.Redirection = this.Current;
        }
    }
}
