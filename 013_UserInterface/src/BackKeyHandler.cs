using System;
using System.Collections.Generic;

namespace UserInterface
{
    /// <summary>
    /// The listeners of the device's back key: the UI root adds itself while it is on the stage.
    /// </summary>
    public class BackKeyHandler
    {
        private readonly List<Action> listeners = new List<Action>();

        public static BackKeyHandler Instance { get; } = new BackKeyHandler();

        public void Add(Action listener)
        {
            this.listeners.Add(listener);
        }

        public void Remove(Action listener)
        {
            this.listeners.Remove(listener);
        }
    }
}
