/*
 * Event data with one flag, fixed when the object is built, that is stored in both a private field
 * and a get-only SceneChanged property.
 */
using System;
using System.Diagnostics;

namespace Game.Scripts.Events
{
    public class EnterMainMenuEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool sceneChanged;

        public bool SceneChanged
        {
            get;
        }

        public EnterMainMenuEventArgs(bool sceneChanged)
        {
            this.sceneChanged = sceneChanged;
            SceneChanged = sceneChanged;
        }
    }
}
