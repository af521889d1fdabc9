/*
 * Points the shared social-event screen command at the SEM's next event; an event of another type
 * yields null.
 */
using Game.SocialEvents;

namespace UserInterface.MainMenuCommands
{
    public partial class ShowSocialEventEndScreenCommand<TSocialEvent> : ShowSocialEventScreenCommand<TSocialEvent>
        where TSocialEvent : SocialEvent
    {
        protected override TSocialEvent SocialEvent => Sem.NextSocialEvent as TSocialEvent;
    }
}
