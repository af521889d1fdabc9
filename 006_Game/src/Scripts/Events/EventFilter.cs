using System;

namespace Game.Scripts.Events
{
    /// <summary>
    /// An event of a name, raised by the sources the filter lets through; its listener answers it
    /// with a value.
    /// </summary>
    public class EventFilter
    {
        public EventFilter(string eventName, Func<object, bool> filter)
        {
            EventName = eventName;
            Filter = filter;
        }

        public string EventName { get; }

        public Func<object, bool> Filter { get; }

        /// <summary>
        /// The value the listener answered the event with.
        /// </summary>
        public object Answer { get; private set; }

        public void Invoke<T>(T answer)
        {
            Answer = answer;
        }
    }
}
