/*
 * Resolves the SEMComponent and the LeaderboardComponent once in the constructor and keeps both in
 * fields for the command's lifetime.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.SaveData;
using Game.SocialEvents;
using Game.SocialEvents.Rewarding;
using Ixtarex.CaptainPlanet;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;
using Game.Leaderboard;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Game.DataTables;
using Ixtarex.Engine.UI;

namespace UserInterface.MainMenuCommands
{
    public class LeaderboardEndedCommand : AsyncCommand
    {
        private SEMComponent sem;
        private LeaderboardComponent leaderboard;

        public LeaderboardEndedCommand()
        {
            sem = Find.First<SEMComponent>();
            leaderboard = Find.First<LeaderboardComponent>();
        }

        /// <summary>
        /// NoInlining stops the JIT from inlining this override, so it keeps its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
