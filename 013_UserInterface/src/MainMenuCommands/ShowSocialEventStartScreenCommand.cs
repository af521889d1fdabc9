/*
 * Targets the currently active social event. When no active event of type TSocialEvent remains, it
 * falls back to the last one recorded through UpdateSocialEvent.
 */
using Game.SocialEvents;
using System;

namespace UserInterface.MainMenuCommands
{
    public partial class ShowSocialEventStartScreenCommand<TSocialEvent> : ShowSocialEventScreenCommand<TSocialEvent>, IDisposable
        where TSocialEvent : SocialEvent
    {
        private readonly IDisposable subscription;

        private TSocialEvent participatedSocialEvent = null;
        /// <summary>
        /// If the active event is absent or of another type, the remembered event is used. That
        /// event is null until one is recorded.
        /// </summary>
        protected override TSocialEvent SocialEvent => Sem.ActiveSocialEvent as TSocialEvent ?? participatedSocialEvent;

        public ShowSocialEventStartScreenCommand()
        {
        }

        public void Dispose()
        {
            subscription.Dispose();
        }

        private void UpdateSocialEvent(TSocialEvent socialEvent)
        {
            // A null input keeps the previously remembered event instead of clearing it.
            if (socialEvent == null)
            {
                return;
            }

            participatedSocialEvent = socialEvent;
        }
    }
}
