/*
 * Defines a synchronous command for the TenLevelChallenge event main screen. It reads the active
 * event from SEMComponent on demand.
 */
using Game.Components;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    /// <summary>
    /// Shows the TenLevelChallenge event main screen 
    /// </summary>
    public class ShowTenLevelChallengeEventMainCommand : Command
    {
        /// <summary>
        /// Cast with as, so an active event of any other type, or no active event, gives null.
        /// </summary>
        private Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent.TenLevelChallengeEvent TenLevelChallengeEvent => Find.First<Game.SocialEvents.SEMComponent>().ActiveSocialEvent as Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent.TenLevelChallengeEvent;
        /// <summary>
        /// Recomputed on each read, so it follows the SEM's current active event.
        /// </summary>
        private bool IsTenLevelChallengeEventActive => TenLevelChallengeEvent != null;

        public override void Execute()
        {
        }

        private void ShowTenLevelChallengeEventMainScreen()
        {
        }
    }
}
