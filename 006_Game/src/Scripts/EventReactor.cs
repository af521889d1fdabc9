/*
 * Declares start and end events that pass ReactEventArgs to their subscribers.
 */
namespace Game.Scripts
{
    using System;
    using Events;
    using Ixtarex.Engine;

    public class EventReactor
    {
        public event Action<ReactEventArgs> OnStarted;
        public event Action<ReactEventArgs> OnEnded;
    }
}
