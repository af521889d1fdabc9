/*
 * Keeps the id of the last completed narrative and calls the handlers registered by property name
 * each time that id is set.
 */
using System;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The narrative the player completed last; subscribers of CurrentNarrativeCompleted hear each
    /// completion with its id.
    /// </summary>
    public class NarrativeProgression : Component
    {
        private string currentNarrativeCompleted;
        private Action<string> onCurrentNarrativeCompleted;

        public string CurrentNarrativeCompleted
        {
            get => currentNarrativeCompleted;
            // The value is stored before the handlers run, so a handler that reads the property
            // sees the new id; setting the same id again still notifies.
            set
            {
                currentNarrativeCompleted = value;
                onCurrentNarrativeCompleted?.Invoke(value);
            }
        }

        /// <summary>
        /// Any property name other than CurrentNarrativeCompleted is silently ignored.
        /// </summary>
        public void Subscribe(string property, Action<string> handler)
        {
            if (property == nameof(CurrentNarrativeCompleted)) onCurrentNarrativeCompleted += handler;
        }

        public void Unsubscribe(string property, Action<string> handler)
        {
            if (property == nameof(CurrentNarrativeCompleted)) onCurrentNarrativeCompleted -= handler;
        }
    }
}
