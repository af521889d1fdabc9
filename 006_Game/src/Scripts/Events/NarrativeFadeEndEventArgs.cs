/*
 * Fade-end payload holding a write-only flag named for keeping the fade sprite.
 */
using System.Diagnostics;

namespace Game.Scripts.Events
{
    public class NarrativeFadeEndEventArgs : NarrativeTransitionEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool dontDestroySprite;

        public bool DontDestroySprite { set { dontDestroySprite = value; } }
    }
}
