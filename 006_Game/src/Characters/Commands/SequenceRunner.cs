using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Plays sequences side by side on its owner's frames; a sequence leaves when its last command
    /// is done.
    /// </summary>
    public class SequenceRunner
    {
        private readonly Component owner;
        private readonly List<Sequence> running = new List<Sequence>();

        public SequenceRunner(Component owner)
        {
            this.owner = owner;
        }

        public void PushAndRun(Sequence sequence)
        {
            this.running.Add(sequence);
        }

        public void Update()
        {
            // A sequence pushed by a command of another runs from the next frame.
            foreach (Sequence sequence in this.running.ToArray())
            {
                if (sequence.Update(this.owner.GameObject))
                    this.running.Remove(sequence);
            }
        }
    }
}
