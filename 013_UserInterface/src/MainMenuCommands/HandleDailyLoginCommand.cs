/*
 * Handles daily-login rewards. ShowReward hands the rewards to the daily-login component and acts
 * on the download-routine state it returns. On success it opens the daily reward screen stamped
 * with local time, on failure it shows an error alert, and in the Init or Running states it does
 * nothing. RewardAcquired plays a start-up sound inside the acquire state's Update callback.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.DailyLogin;
using Game.Rewards;
using Game.Scripts.Events;
using System;
using System.Collections.Generic;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public partial class HandleDailyLoginCommand : Commands.AsyncCommand, IDisposable
    {
        #region Public Fields

        public bool Executed { get; private set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// Comes from the constructor; every ShowReward call goes through its UpdateReward.
        /// </summary>
        readonly DailyLoginComponent dailyLoginComponent;

        bool disposed;

        #endregion

        #region Lifetime

        public HandleDailyLoginCommand(DailyLoginComponent dailyLoginComponent)
        {
            this.dailyLoginComponent = dailyLoginComponent;
        }

        public void Dispose() => Dispose(true);

        #endregion

        void ShowReward(IReadOnlyList<QuantifiedReward> rewards, RewardImageData imageData, string locId)
        {
            // The Init and Running states leave the UI untouched, and nothing here retries.
            switch(dailyLoginComponent.UpdateReward(rewards))
            {
                case DailyLoginComponent.ServerDownloadRewardRoutine.EState.Init:
                    break;
                case DailyLoginComponent.ServerDownloadRewardRoutine.EState.Running:
                    break;
                case DailyLoginComponent.ServerDownloadRewardRoutine.EState.Success:
                    // The screen task is discarded, so ShowReward returns before the screen
                    // finishes opening. DateTime.Now gives local time.
                    _ = ShowDailyRewardScreen(new DailyRewardData()
                    {
                        RewardDate = DateTime.Now,
                        RewardImageData = imageData,
                        Rewards = rewards
                    });
                    break;
                case DailyLoginComponent.ServerDownloadRewardRoutine.EState.Failed:
                    // The title uses the fixed T_ERROR key and the body uses locId, so the caller
                    // chooses the failure message.
                    _ = AlertUtils.GenericAcceptAlert(Global.StringTable.GetString("T_ERROR"),
                        Global.StringTable.GetString(locId));

                    break;
            }
        }

        void RewardAcquired(object sender, EventArgs args) =>
            Game.Reservations.Rewards.AcquireState.Update(() =>
            {
                // The sound plays from the callback passed to AcquireState.Update, not directly in
                // the event handler.
                SoundMapper.PlayUIMenuSound("UI_START_UP");
            });

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
