using Ixtarex.Engine;

namespace Game.Components
{
    /// <summary>
    /// The board's input gate: the tap logic, the level and the mechanics find it on the level and
    /// open an <see cref="InputBlockScope"/> on it while the board must not take taps.
    /// </summary>
    public class InputHandler : Component
    {
        /// <summary>
        /// Open scopes that block every handler (opened with no handler).
        /// </summary>
        internal static int BlocksOnAll;

        /// <summary>
        /// Open scopes that block this handler.
        /// </summary>
        internal int Blocks;

        /// <summary>
        /// True while an open <see cref="InputBlockScope"/> blocks this handler's input.
        /// </summary>
        public bool IsBlocked => Blocks > 0 || BlocksOnAll > 0;

        /// <summary>
        /// What opens block scopes on this handler: the handler itself.
        /// </summary>
        public InputHandler MetaController => this;

        /// <summary>
        /// Opens a scope that blocks this handler's input.
        /// </summary>
        public InputBlockScope BlockScope() => new InputBlockScope(this);
    }
}
