/*
 * Points the shared social-event screen command at the SEM's completed event; an event of another
 * type yields null.
 */
using Game.SocialEvents;

namespace UserInterface.MainMenuCommands
{
    public partial class ShowSocialEventCompleteScreenCommand<TSocialEvent> : ShowSocialEventScreenCommand<TSocialEvent>
        where TSocialEvent : SocialEvent
    {
        protected override TSocialEvent SocialEvent => Sem.CompletedSocialEvent as TSocialEvent;
    }
}
