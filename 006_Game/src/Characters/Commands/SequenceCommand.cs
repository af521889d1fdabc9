using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// One step of a <see cref="Sequence"/>: updated once a frame until it reports that it is done.
    /// </summary>
    public abstract class SequenceCommand
    {
        /// <summary>
        /// Runs the step for this frame on the object whose runner plays it; true when it is done.
        /// </summary>
        public abstract bool Update(GameObject owner);
    }
}
