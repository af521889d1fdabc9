/*
 * Fade-begin payload carrying a write-only alpha callback that returns a float.
 */
using System;
using System.Diagnostics;

namespace Game.Scripts.Events
{
    public class NarrativeFadeBeginEventArgs : NarrativeTransitionEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Func<float> alpha;

        public Func<float> Alpha { set { alpha = value; } }
    }
}
