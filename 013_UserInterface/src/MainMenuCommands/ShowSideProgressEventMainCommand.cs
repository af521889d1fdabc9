/*
 * Tracks whether the side-progress event main screen may be opened and raises CanExecuteChanged
 * when that changes. The constructor resolves the event, side-progress and SEM components. It then
 * chains subscriptions to main-menu entry, Iris asset downloads, active social event changes and
 * side-progress property changes. Every one of these funnels into UpdateState, which recomputes
 * availability from the active social event's type alone. Dispose releases the chained
 * subscriptions once.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Components;
using Game.Components.CampaignMap;
using Game.DataTables;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Reactive.Linq;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;
using Game.Levels;
using Game.SideProgress.BattlePass;
using Game.SideProgress;
using Game.Scripts;
using Game.SocialEvents;

namespace UserInterface.MainMenuCommands
{
    public class ShowSideProgressEventMainCommand : AsyncCommand, IDisposable
    {
        private readonly SideProgressManager sideProgressManager;
        private readonly BattlePassDataProvider battlePassData;
        private readonly EventManager eventManager;
        private readonly SEMComponent sem;
        private readonly IDisposable disposables;

        /// <summary>
        /// Campaign, mainMenuLogic and map are resolved on each access. Because map goes through
        /// MainMenuLogic, reading it requires that component to be present.
        /// </summary>
        private Campaign Campaign => Find.First<Campaign>();
        private MainMenuLogic mainMenuLogic => Find.First<MainMenuLogic>();
        private Map map => mainMenuLogic.Map;
        private DataTables.CampaignDataTable.LocationData activeEventLocation = null;

        private bool disposed;
        /// <summary>
        /// Last result computed by UpdateState, used to detect a change; starts false.
        /// </summary>
        private bool canExecute;
        private bool isExecuting;

        public ShowSideProgressEventMainCommand()
        {
            eventManager = EventManager.Instance;

            sideProgressManager = Find.First<SideProgressManager>();
            sem = Find.First<SEMComponent>();

            // A single IDisposable holds all four subscriptions, so Dispose can release them
            // together.
            disposables = EventDisposable
                .Connect<EnterMainMenuEventArgs>(EnterMainMenu)
                .Connect(IrisController.Instance, nameof(IrisController.AssetDownloaded), OnIrisAssetDownloaded)
                .Connect(sem, nameof(SEMComponent.ActiveSocialEventChanged), SocialEventChanged)
                .Connect(sideProgressManager, SideProgressManagerPropertyChanged);
        }

        public void Dispose()
        {
            // This guard means the chained subscriptions are disposed only on the first call.
            if (disposed)
                return;

            disposables.Dispose();
            disposed = true;
        }

        private void EnterMainMenu(EnterMainMenuEventArgs args)
        {
            UpdateState();
        }

        private void OnIrisAssetDownloaded(string assetName)
        {
            UpdateState();
        }

        private void SocialEventChanged(SocialEvent socialEvent)
        {
            // Adapts the typed SEM callback to the sender/EventArgs overload so both paths end in
            // UpdateState.
            SocialEventChanged(this, null);
        }

        private void SocialEventChanged(object sender, EventArgs eventArgs)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            var activeEvent = sem.ActiveSocialEvent;
            // True only for the four listed event types. A null or any other active event gives
            // false. For example, an active BingoEvent gives true, and switching to an event of
            // another type then gives false.
            bool canExecute  = activeEvent is Game.SocialEvents.ConcreteEvents.SpadesJackpot.SpadesJackpotSocialEvent
                            || activeEvent is Game.SocialEvents.ConcreteEvents.Minigame.CardCollectionEvent.CardCollectionSocialEvent
                            || activeEvent is Game.SocialEvents.ConcreteEvents.EggHuntTCA.EggHuntTCASocialEvent
                            || activeEvent is Game.SocialEvents.ConcreteEvents.BingoEvent.BingoEvent;

            // Raising the notification only on an actual change stops repeated notifications when
            // the several triggers recompute the same value.
            if (this.canExecute != canExecute)
            {
                this.canExecute = canExecute;
                InvokeCanExecuteChanged();
            }
        }

        private void SideProgressManagerPropertyChanged(Component sender, string propertyName)
        {
            UpdateState();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
