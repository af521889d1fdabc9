/*
 * Declares a disposable asynchronous command built from a MainMenu. Its private handlers take
 * three notifications: entering the main menu, a change in video availability and a change in
 * online connection status. A canExecute flag and a private UpdateState method sit alongside these
 * handlers. Six get-only properties give it the online component, event manager, lottery reward
 * giver, local storage, time manager and level manager. Callers that own it should call Dispose
 * when it is no longer needed.
 */
using System.Threading.Tasks;
using System;
using System.Runtime.CompilerServices;
using Game;
using Game.Ads;
using Game.Components;
using Game.Levels;
using Game.Lottery;
using Game.Online;
using Game.Scripts.Events;
using UserInterface.Commands;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowLotteryScreenCommand : AsyncCommand, IDisposable
    {
        /// <summary>
        /// Readonly, so it can be assigned only during construction.
        /// </summary>
        private readonly MainMenu mainMenu;

        /// <summary>
        /// Starts false until the code sets it.
        /// </summary>
        private bool canExecute;
        /// <summary>
        /// Lets Dispose tell whether this instance has already been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// These get-only auto-properties can be set only in the constructor. The LotteryManager
        /// property is typed as LotteryRewardGiver.
        /// </summary>
        private EasyOnlineComponent EasyOnline { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private EventManager EventManager { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private LotteryRewardGiver LotteryManager { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private EncryptableLocalStorageComponent LocalStorage { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private TimeManager TimeManager { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private LevelManager LevelManager { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowLotteryScreenCommand(MainMenu mainMenu)
        {
        }

        /// <summary>
        /// Implements IDisposable. The owner of the command calls this when it is done with the
        /// command.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// Takes EnterMainMenuEventArgs directly, not the (object, EventArgs) pair that the other
        /// handler receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnterMainMenu(EnterMainMenuEventArgs args)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateState()
        {
        }

        /// <summary>
        /// The (object, args) signature fits an
        /// EventHandler&lt;VideoAvailabilityChangedEventArgs&gt;-style event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void VideoAvailabilityChanged(object sender, VideoAvailabilityChangedEventArgs args)
        {
        }

        /// <summary>
        /// The parameter is the EConnectionStatus enum nested in EasyOnlineComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus status)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
