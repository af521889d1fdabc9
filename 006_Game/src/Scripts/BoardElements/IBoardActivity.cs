using System;

namespace Game.BoardElements
{
    /// <summary>
    /// Something on the board that runs for a while (an animation, a moving critter, flying VFX):
    /// while one executes, the board is not at rest.
    /// </summary>
    public interface IBoardActivity
    {
        /// <summary>
        /// True while the activity runs.
        /// </summary>
        bool IsExecuting { get; }

        /// <summary>
        /// Raised when <see cref="IsExecuting"/> changes.
        /// </summary>
        event EventHandler OnExecutingChanged;
    }
}
