using System;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The controller of a screen created in the level's hierarchy (the level end screen): it is
    /// handed the event that opens it.
    /// </summary>
    [Component("Scripts/ViewController", false)]
    public class ViewController : Component
    {
        /// <summary>
        /// The event the screen was opened for.
        /// </summary>
        protected EventArgs Event { get; private set; }

        public void HandleEvent(EventArgs args)
        {
            Event = args;
        }
    }
}
