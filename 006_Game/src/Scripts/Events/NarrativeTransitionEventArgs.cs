/*
 * Abstract base for the narrative fade payloads, holding a public fade cover sprite.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System;

namespace Game.Scripts.Events
{
    public abstract class NarrativeTransitionEventArgs : EventArgs
    {
        public Sprite fadeCover;

        protected NarrativeTransitionEventArgs()
        {
        }
    }
}
