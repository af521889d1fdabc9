using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Waits the given number of frames.
    /// </summary>
    public class DelayFrames : SequenceCommand
    {
        private int frames;

        public DelayFrames(int frames)
        {
            this.frames = frames;
        }

        public override bool Update(GameObject owner)
        {
            return this.frames-- <= 0;
        }
    }
}
