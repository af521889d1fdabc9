/*
 * Persistent component that keeps the piggy bank event in its save data: progress, thresholds,
 * multiplier, expiry and popup flags. When the event is enabled, OnStart requests the piggy bank
 * data table, subscribes to the milestone and server-save events, and runs the same refresh a
 * received server save would. That refresh first clears the old event data. If the event has
 * expired, it also removes the component from the unlockable list and clears the client-update
 * subscription bit. It then reads expiry and event id from the event manager and, when both exist,
 * registers and resets the component again. AddRewardToPiggyBank passes a hard-currency reward
 * through several gates, then credits the scaled amount through a command and reports it to
 * telemetry.
 */
using Game.Components.Notifications;
using Game.Components.PostProcess;
using Game.DataTables;
using Game.Items;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;
using Game.Rewards;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Game.SaveData;
using System.Collections.Generic;
using Ixtarex.Logs;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game.Components.PiggyBank
{
    public class PiggyBankManager : PermanentComponent<PiggyBankSaveData>, IFastAccess
    {
        private const string PiggyBankShopCategory = "PiggyBank";

        [Debug("Inventory")]
        public static bool CanAlwaysBuyPiggyBank
        {
            set => canAlwaysBuyPiggyBank = value;
        }

        [Debug("Inventory")]
        public static bool ForceEnablePiggyBank
        {
            set => forceEnablePiggyBank = value;
        }

        private static bool canAlwaysBuyPiggyBank;
        private static bool forceEnablePiggyBank;

        // only enable this event when the event is available to tester - product decision
        public bool IsEventEnabled => !playerSave.UseSoftCurrencies && IsEventAvaliable;
        public bool IsRewardClaimed => SaveData.IsPiggyBankClaimed;

        public int CurrentProgress => SaveData.CurrentProgress;
        public int MinimumTreshold => SaveData.MinimumTreshold;
        public int MaximumTreshold => SaveData.MaximumTreshold;
        public float RewardMultiplier => SaveData.RewardMultiplier;
        /// <summary>
        /// Open only while the shortcut lock for the item name is zero; AddRewardToPiggyBank uses
        /// the same check to drop rewards.
        /// </summary>
        public bool CanOpenPiggyBank => playerSave.ShortcutLock(PiggyBankItem.Name) == 0;


        /// <summary>
        /// Full once progress reaches the maximum or passes it, e.g. progress 500 with a maximum of
        /// 500 counts as full.
        /// </summary>
        public bool IsPiggyBankFull => MaximumTreshold <= CurrentProgress;
        public bool JustGotActivated
        {
            get => SaveData.JustGotActivated;
        }

        private const string TutorialID = "PiggyBankTutorial";

        /// <summary>
        /// Saves the player save at once so the flag persists; DeactivateOldPiggyBank sets it back
        /// to false for each new event.
        /// </summary>
        public void SetPiggyBankTutorialFinished()
        {
            SaveData.IsTutorialFinished = true;
            playerSave.Save();
        }

        private int tutorialAttempts;
        private const int safetyDelaySeconds = 60;

        public bool ShouldShowMileStonePopup
        {
            set => SaveData.ShouldShowMileStone = value;
        }

        public int LastEarnedReward
        {
            set => SaveData.LastEarnedReward = value;
        }

        private IPiggyBankDataProvider piggyBankData => DataTableManager.PiggyBankData;
        private EventManager eventManager => EventManager.Instance;
        private TimeManager TimeManager => TimeManager.Instance;
        private PlayerSave playerSave => PlayerSave.Instance;

        /// <summary>
        /// True only while the component is in the player's unlockable list, which
        /// OnServerSaveReceived adds to and TryDeactivatePiggyBank removes from.
        /// </summary>
        private bool IsEventAvaliable => playerSave.IsComponentUnlocked<PiggyBankManager>();

        /// <summary>
        /// A null expiry, as left by DeactivateOldPiggyBank, means not running; at the exact expiry
        /// instant the event also counts as over.
        /// </summary>
        public bool IsEventRunning => SaveData.ExpirationDateUtc.HasValue &&
                                      TimeManager.Now < SaveData.ExpirationDateUtc.Value;

        public override void OnStart()
        {
            base.OnStart();
            // if not enabled just skip auto refresh and initializing progress
            if (!IsEventEnabled) return;

            DataTableManager.RequestDataParsing(PiggyBankDataParser.FilePath);
            eventManager.Subscribe(this,
                EventConstants.EVENT_MILESTONE_REACHED,
                EventConstants.EVENT_MILESTONE_HARD_CURRENCY, // listening to this for just earning reward when soft currency is being turned off - product decision
                EventConstants.ON_SERVER_SAVE_RECEIVED_EVENT);

            // Runs the refresh at once, so the state is set without waiting for a server save
            // event.
            OnServerSaveReceived();
        }

        public override void OnStop()
        {
            // Unsubscribes only when enabled, mirroring OnStart, which subscribes only in that
            // case.
            if (IsEventEnabled)
            {
                eventManager.Unsubscribe(this);
            }

            base.OnStop();
        }

        public void AddRewardToPiggyBank(QuantifiedReward reward)
        {
            // A full bank or an expired event ignores every reward.
            if (IsPiggyBankFull || !IsEventRunning)
            {
                return;
            }

            IGoShop goShop = playerSave.ActiveShop;

            // Drops rewards that are not hard currency, or that have a zero or negative amount.
            // Also drops rewards arriving with no active shop unless they are already multiplied,
            // and any reward while the event is disabled or the shortcut is locked.
            if (reward.Type != RewardType.HardCurrency || reward.Amount <= 0 || (goShop == null && !reward.IsMultiplierAlready)
                || !IsEventEnabled || playerSave.ShortcutLock(PiggyBankItem.Name) != 0)
                return;

            if (playerSave.IsComponentUnlocked<PiggyBankManager>() && !SaveData.ShouldShowMaximumNotification && !IsPiggyBankFull)
            {
                CurrencyPackSave packSave = playerSave.LastUsedCurrencyPack;
                // Example: amount 100 with multiplier 1.5 gives 150, but 33 × 1.5 = 49.5 truncates
                // to 49; an already multiplied reward of 100 stays 100.
                int rewardValue = (int)(reward.Amount * (reward.IsMultiplierAlready ? 1 : RewardMultiplier));
                // Credits only when a last used currency pack exists, the reward credits the
                // player, and that pack is marked for the piggy bank.
                if (packSave != null && reward.CreditPlayer && packSave.ForPiggyBank)
                {
                    AddRewardToPurchasedCurrency(rewardValue);
                    TrackReward(rewardValue, reward.Tracking);
                    packSave.ForPiggyBank = false; // important to do this after the reward is added and tracked. no matter if the player
                    // closes the popup and doesn't get the reward the purchase is considered successful
                }
            }
        }

        /// <summary>
        /// While true, AddRewardToPiggyBank credits nothing.
        /// </summary>
        public bool ShouldShowMaximumNotification
        {
            set => SaveData.ShouldShowMaximumNotification = value;
        }

        public void RefreshProgress()
        {
            // doing this here and not in the constructor since the constructor is called before the save data is otherwise uninitialized
            piggyBankData.ResetReferences(); // make sure the references are set again for evaluation

            OnServerSaveReceived();
        }

        /// <summary>
        /// tag1 records progress against the maximum at tracking time, e.g. "120/500".
        /// </summary>
        private void TrackReward(int amount, string id)
        {
            CurrencyAcquiredPayload payload = new CurrencyAcquiredPayload(RewardType.HardCurrency)
            {
                amount = amount,
                currencyType = "Cash",
                sourceType = "PiggyBank",
                sourceId = id,
                tag1 = CurrentProgress + "/" + MaximumTreshold
            };

            TelemetrySystem.Track("currency_acquired", payload);
        }

        private void AddRewardToPurchasedCurrency(int amount)
        {
            // The credit goes through the command API with the piggy bank item as source and
            // "PiggyBank" as the shop category.
            CommandApi.Execute(new CreditHardCurrencyCommand(amount, PiggyBankItem.Instance, PiggyBankShopCategory));
        }

        /// <summary>
        /// Clears only the per-event fields. Thresholds, multiplier, EventId and JustGotActivated
        /// are left as they are.
        /// </summary>
        private void DeactivateOldPiggyBank(bool isRefreshed)
        {
            SaveData.CurrentProgress = 0;
            SaveData.IsPiggyBankClaimed = false;
            SaveData.ExpirationDateUtc = null;
            SaveData.CurrentEventProgress = 0;
            SaveData.IsTutorialFinished = false;
            SaveData.ShouldShowMaximumNotification = false;
            SaveData.ShouldShowMileStone = false;
            SaveData.LastEarnedReward = 0;

            if (IsEventEnabled && !IsEventAvaliable)
            {
                eventManager.Unsubscribe(this);
            }

            // Persists the reset so a reload does not bring back the old event's progress.
            playerSave.Save();
        }

        private void OnServerSaveReceived()
        {
            // Skipped while the save marks the bank as just activated, so a fresh activation is
            // not wiped by this refresh.
            if (IsEventEnabled && !JustGotActivated)
            {
                // first deactivate the old piggy bank to avoid evaluating new rules with the old data
                TryDeactivatePiggyBank();

                if (eventManager.TryGetEventData(out DateTime expirationDate))
                {
                    // The expiry is stored even when no event id follows; the component is then
                    // not registered again.
                    SaveData.ExpirationDateUtc = expirationDate;

                    if (eventManager.TryGetEventData(out string eventId))
                    {
                        SaveData.EventId = eventId;
                        playerSave.UnlockableComponents.Add(new ComponentDescriptorRef(this));
                        playerSave.SubscriptionMask |= (uint)AccountSubscription.ClientUpdate;
                        // Adding the component as unlockable, setting the ClientUpdate bit and
                        // resetting the component happen only when both expiry and event id were
                        // found.
                        playerSave.ResetComponent(this);
                    }
                }
            }
        }

        private void TryDeactivatePiggyBank()
        {
            // A running event keeps its unlock and subscription bit and only loses its data. An
            // expired one is also unregistered.
            if (IsEventRunning)
            {
                DeactivateOldPiggyBank(true); // we are doing a refresh - stay active
            }
            else
            {
                playerSave.UnlockableComponents.Remove(d => d.ComponentType == typeof(PiggyBankManager));
                // AND with the complement clears only the ClientUpdate bit and leaves the other
                // subscription bits set.
                playerSave.SubscriptionMask &= ~(uint)AccountSubscription.ClientUpdate;

                DeactivateOldPiggyBank(false);
            }
        }
    }
}
