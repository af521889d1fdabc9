using System.Diagnostics;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Waits the given number of milliseconds, counted from its first frame.
    /// </summary>
    public class DelayMs : SequenceCommand
    {
        private readonly int milliseconds;
        private Stopwatch stopwatch;

        public DelayMs(int milliseconds)
        {
            this.milliseconds = milliseconds;
        }

        public override bool Update(GameObject owner)
        {
            if (this.stopwatch == null)
                this.stopwatch = Stopwatch.StartNew();

            return this.stopwatch.ElapsedMilliseconds >= this.milliseconds;
        }
    }
}
