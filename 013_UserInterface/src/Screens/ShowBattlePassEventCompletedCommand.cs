/*
 * Command derived from ShowBattlePassEventStateCommand that overrides the base's EventState,
 * EventStatusState and CanShowScreen with get-only properties, and adds a private get-only
 * IsEventStarted flag visible only inside this class.
 */
using Game.Components;
using Game.SideProgress;
using UserInterface.Components;
using UserInterface.MainMenuCommands;
using static UserInterface.Screens.BattlePass;

namespace UserInterface.Screens
{
    public class ShowBattlePassEventCompletedCommand : ShowBattlePassEventStateCommand
    {
        //--------------------------------------------------------------------------------
        protected override EventState EventState { get; }
        protected override EventStatus.EventStatusStates EventStatusState { get; }

        //--------------------------------------------------------------------------------
        private bool IsEventStarted { get; }

        //--------------------------------------------------------------------------------
        protected override bool CanShowScreen { get; }
    }
}
