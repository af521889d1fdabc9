/*
 * Opens the screen that fits a reached event milestone. Execute hands off to
 * ShowAppropriateScreen, and each helper picks a screen and passes it to ShowScreen. ShowScreen
 * resets back navigation and makes the screen visible, opaque and refreshed. It then opens the
 * screen, asynchronously if it is a UIAsyncMenu and with open() otherwise.
 */
using Game;
using Game.Components;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Game.SocialEvents.Rewarding;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public partial class EventMilestoneReachedCommand : Commands.Command
    {
        /// <summary>
        /// The component is looked up again on every access; it is not cached.
        /// </summary>
        private SEMComponent SEMComponent => Find.First<SEMComponent>();

        public override void Execute()
        {
            ShowAppropriateScreen();
        }

        private void ShowProgressEventScreen(ProgressEvent progressEvent)
        {
            var screen = GenericMenu.FindScreen(Screen.ProgressEvent);
            
            // A missing screen ends the method silently.
            if(screen == null)
            {
                return;
            }
            
            this.ShowScreen(screen);
        }

        private void ShowMilestoneEventMap(CollectionSagaMapEvent collectionSagaMapEvent)
        {
            // The event map is marked as displayed before the screen is chosen.
            collectionSagaMapEvent.DisplayedEventMap();
            
            UIMenu screen = GenericMenu.FindScreen(Screen.Map);

            var dateLevelNode = ObjectiveUtils.GetNextLevelToUnlock(collectionSagaMapEvent);

            var playerProgressionSnapshot = GenericMenu.GetPlayerProgression().Snapshot();
            // Example: if the max level reached is 40, a node targeting 41 keeps the map screen,
            // but a node targeting 45 switches to the locked screen. A null node always keeps the
            // map.
            if(dateLevelNode != null && dateLevelNode.TargetLevelNumber != playerProgressionSnapshot.MaxLevelReached + 1)
            {
                screen = GenericMenu.FindScreen(Screen.Locked);
                // On the locked screen the switch-level badge is turned off.
                screen.gameObject.setBoolFlashVar("ENABLE_SWITCH_LEVEL_BADGE", false);
            }

            ShowScreen(screen);
        }

        private void ShowTenLevelChallengeEventScreen()
        {
            ShowScreen(GenericMenu.FindScreen(Screen.TenLevelChallengeEvent));
        }

        private void ShowScreen(UIMenu screen)
        {
            if(screen == null)
            {
                return;
            }

            // Any earlier custom back handler is cleared before GoBack is set, so Back returns
            // through the generic menu.
            screen.disableCustomNavigationBack();
            screen.setCustomNavigationBack(GenericMenu.GoBack, true);

            screen.gameObject.setVisibleNoSignal(true);
            screen.gameObject.setAlpha(1);

            // The refresh runs after the screen is made visible and opaque but before it opens.
            screen.refreshByParams();

            var asyncMenu = screen as UIAsyncMenu;

            if(asyncMenu != null)
            {
                // The open task is discarded, so ShowScreen returns before the screen finishes
                // opening. The return stops open() from also being called.
                _ = asyncMenu.OpenAsync();
                return;
            }

            screen.open();
        }
    }
}
