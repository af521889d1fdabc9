/*
 * Command derived from ShowBattlePassEventStateCommand that overrides the base's EventState,
 * EventStatusState and CanShowScreen with get-only properties. It adds two private get-only
 * properties, IsBattlePassEventExpired and a TimeManager reference, both visible only inside this
 * class.
 */
using Game.Components;
using Game.SideProgress;
using UserInterface.Components;
using UserInterface.MainMenuCommands;
using static UserInterface.Screens.BattlePass;

namespace UserInterface.Screens
{
    public class ShowBattlePassEventEndCommand : ShowBattlePassEventStateCommand
    {
        //--------------------------------------------------------------------------------
        protected override EventState EventState { get; }
        protected override EventStatus.EventStatusStates EventStatusState { get; }

        //--------------------------------------------------------------------------------
        protected override bool CanShowScreen { get; }

        //--------------------------------------------------------------------------------
        private bool IsBattlePassEventExpired { get; }

        //--------------------------------------------------------------------------------
        private TimeManager TimeManager { get; }
    }
}
