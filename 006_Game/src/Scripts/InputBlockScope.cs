using System;

namespace Game.Components
{
    /// <summary>
    /// Blocks the board's input while it is open: opened on an <see cref="InputHandler"/> it blocks
    /// that handler, opened with none it blocks them all. Disposing or leaving it ends the block.
    /// </summary>
    public class InputBlockScope : IDisposable
    {
        private readonly InputHandler inputHandler;
        private bool isBlocked;

        /// <summary>
        /// Opens a scope that blocks all input.
        /// </summary>
        public InputBlockScope()
            : this(null)
        {
        }

        /// <summary>
        /// Opens a scope that blocks the given handler's input (all input when it is null).
        /// </summary>
        public InputBlockScope(InputHandler inputHandler)
        {
            this.inputHandler = inputHandler;
            IsBlocked = true;
        }

        /// <summary>
        /// Opens a scope that blocks all input.
        /// </summary>
        public static InputBlockScope Get()
        {
            return new InputBlockScope();
        }

        /// <summary>
        /// Whether the scope blocks input now; it can be lifted and set again while it is open.
        /// </summary>
        public bool IsBlocked
        {
            get => isBlocked;
            set
            {
                if (isBlocked == value)
                {
                    return;
                }

                isBlocked = value;
                int change = value ? 1 : -1;
                if (inputHandler != null)
                {
                    inputHandler.Blocks += change;
                }
                else
                {
                    InputHandler.BlocksOnAll += change;
                }
            }
        }

        /// <summary>
        /// Ends the block.
        /// </summary>
        public void Leave()
        {
            Dispose();
        }

        /// <summary>
        /// Ends the block; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            IsBlocked = false;
        }

        private readonly System.Collections.Generic.List<Func<Ixtarex.Engine.Component, bool>> blockExclusions = new System.Collections.Generic.List<Func<Ixtarex.Engine.Component, bool>>();

        /// <summary>
        /// Keeps an exclusion (the components meant to still take input); the block reads none of
        /// them: it still covers every component of the handler.
        /// </summary>
        public void AddBlockExclusions(Func<Ixtarex.Engine.Component, bool> exclusion)
        {
            blockExclusions.Add(exclusion);
        }
    }
}
