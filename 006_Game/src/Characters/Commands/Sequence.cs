using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Commands run one after the other by a <see cref="SequenceRunner"/>, each starting the frame
    /// after the one before it is done.
    /// </summary>
    public class Sequence
    {
        private readonly Queue<SequenceCommand> commands = new Queue<SequenceCommand>();

        public Sequence Add(SequenceCommand command)
        {
            this.commands.Enqueue(command);
            return this;
        }

        public Sequence AddCallback(Action callback)
        {
            return this.Add(new Callback(callback));
        }

        /// <summary>
        /// Runs the current command for this frame; true when no command is left.
        /// </summary>
        public bool Update(GameObject owner)
        {
            if (this.commands.Count > 0 && this.commands.Peek().Update(owner))
                this.commands.Dequeue();

            return this.commands.Count == 0;
        }

        private sealed class Callback : SequenceCommand
        {
            private readonly Action callback;

            public Callback(Action callback)
            {
                this.callback = callback;
            }

            public override bool Update(GameObject owner)
            {
                this.callback?.Invoke();
                return true;
            }
        }
    }
}
