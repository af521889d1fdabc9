using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Game.Scripts.Events
{
    /// <summary>
    /// Lets event handlers hand back tasks through AddReaction into a collection supplied by the
    /// raiser.
    /// </summary>
    public class ReactEventArgs : EventArgs
    {
        protected readonly ICollection<Task> reactions = null;

        public ReactEventArgs(ICollection<Task> reactions = null)
        {
            this.reactions = reactions;
        }

        public void AddReaction(Task reaction)
        {
            // Without a collection, added reactions are dropped.
            this.reactions?.Add(reaction);
        }
    }
}
