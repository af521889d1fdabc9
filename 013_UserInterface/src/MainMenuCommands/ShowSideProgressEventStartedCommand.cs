using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Linq;
using System.Reactive.Linq;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;
using Game.Levels;
using Game.SideProgress.BattlePass;
using Game.SideProgress;
using Game.SocialEvents;

namespace UserInterface.MainMenuCommands
{
    /// <summary>
    /// During the time of CardCollectionEvent, the event open the screen after completing its goals from the finished level screen.
    /// Since it is also possible to complete the goal from the story menu, it might provoke the event screen to open again when coming from subscene,
    /// because player thinks that its a new event or the event should open the event screen again. This command will also handle such case and prompt
    /// the event summary screen when player enters in the story menu after completing the remaining goals from a previous level.
    /// </summary>
    public class ShowSideProgressEventStartedCommand : AsyncCommand, IDisposable
    {
        private readonly LevelManager levelManager;
        private readonly SideProgressManager sideProgressManager;
        private readonly BattlePassDataProvider battlePassData;
        private readonly SEMComponent sem;
        private readonly IDisposable disposables;

        private bool canExecute;

        public ShowSideProgressEventStartedCommand()
        {
        }

        private void SocialEventChanged(SocialEvent socialEvent)
        {
            UpdateState();
        }

        private void DlcMounted(string dlcName)
        {
            UpdateState();
        }

        public void Dispose()
        {
            // Both releases tolerate null, so Dispose still runs if nothing was attached.
            if (levelManager != null)
            {
                levelManager.LevelsCompletedChanged -= LevelsCompletedChanged;
            }

            disposables?.Dispose();
        }

        /// <summary>
        /// Every trigger funnels into UpdateState, and event arguments are ignored.
        /// </summary>
        private void LevelsCompletedChanged(object sender, LevelLineChangeEventArgs args)
        {
            UpdateState();
        }

        private void SideProgressManagerPropertyChanged(object sender, string propertyName)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            // Defaults to false, so any active graph other than the two below disables the
            // command.
            var canExecute = false;
            switch (Game.DataTables.Tables.GameManifest.SocialEventManifest.Graphs.ActiveGraph.GraphName)
            {
                case SocialEventManifest.GraphId.CardCollectionEventGraph:
                    // Enabled only while no side progress is underway and the card collection
                    // event is not yet complete.
                    canExecute = sideProgressManager.State == SideProgressState.None
                                && (sem.ActiveSocialEvent as Game.SocialEvents.ConcreteEvents.Minigame.CardCollectionEvent.CardCollectionSocialEvent)?.IsComplete == false;
                    break;

                case SocialEventManifest.GraphId.SpadesJackpotEventGraph:
                    // Same rule as above, applied to the spades jackpot event.
                    canExecute = sideProgressManager.State == SideProgressState.None
                                && (sem.ActiveSocialEvent as Game.SocialEvents.ConcreteEvents.SpadesJackpot.SpadesJackpotSocialEvent)?.IsComplete == false;
                    break;
            }

            // Notifies listeners only when the computed value differs from the stored one.
            if (this.canExecute != canExecute)
            {
                this.canExecute = canExecute;
                InvokeCanExecuteChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
