/*
 * Processes TUNA_GIFT inbox messages in three groups while a compensation popup is visible.
 * Auto-claim types are marked read and tracked at once. Valid, unexpired dynamic gifts of any
 * other non-popup type are marked pending and copied into the inbox's dynamic gift list. Popup
 * types are added to the popup one by one. The transaction timer is turned off at the start, and
 * handlePendingGifts runs when the popup closes. It also runs right away when there are no popup
 * messages or all of them carry a valid dynamic gift. Each popup message's continuation sets the
 * matching pending gift's processed flag, marks the message read and tracks its first gift.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Localization;
using Game.Online;
using Game.SaveData;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Commands;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{

    public partial class HandleTunaGiftCompensation : Command
    {
        /// <summary>
        /// These gift types are claimed without a popup, and they are also excluded from the
        /// dynamic gift group.
        /// </summary>
        private static readonly TunaGiftCommand[] autoClaimGiftTypes =
        {
            TunaGiftCommand.TUNA_GIFT_COMMAND_REPLACE_BET,
            TunaGiftCommand.TUNA_GIFT_COMMAND_TEST_LEADERBOARDS_CLEAN_DUMP
        };

        /// <summary>
        /// These gift types are shown in the compensation popup; the dynamic gift group skips them.
        /// </summary>
        private static readonly TunaGiftCommand[] popupGiftTypes =
        {
            TunaGiftCommand.TUNA_GIFT_COMMAND_ADD_CURRENCIES,
            TunaGiftCommand.TUNA_GIFT_COMMAND_ADD_CONSUMABLES,
            TunaGiftCommand.TUNA_GIFT_COMMAND_ADD_KEY,
            TunaGiftCommand.TUNA_GIFT_COMMAND_ADD_PHOTOS,
            TunaGiftCommand.TUNA_GIFT_COMMAND_ADD_CHARACTERS
        };

        private Compensation compensationPopup;

        /// <summary>
        /// Calls to this method are compiled only in builds that define ANALYTICS or PROD.
        /// </summary>
        [Conditional("ANALYTICS"), Conditional("PROD")]
        private void TrackTunaGift(KeyValuePair<string, long> gift, TunaGiftCommand giftType)
        {
            TrackingAnalytics.tunaGiftCommand(giftType, gift.Key, gift.Value);
        }

        public override void Execute()
        {
            // disable transaction timeout while showing compensation popups
            easyOnline.TransactionTimerActive = false;

            Inbox inbox = PlayerSave.Inbox;

            // The closing handler is added on each Execute call, so repeated calls on the same
            // popup stack further handlers.
            compensationPopup.OnClosing += (a, __) =>
            {
                handlePendingGifts();
                SessionSave.OnlinePopupVisible = false;
            };
            SessionSave.OnlinePopupVisible = true;
            compensationPopup.Visible = true;

            // auto claim gifts
            TunaInboxMessage[] messages = inbox.GetMessagesOfType<TunaInboxMessage>()
                .Where(ib => ib.command == TunaInboxMessage.Command.TUNA_GIFT && autoClaimGiftTypes.Contains(ib.giftType))
                .ToArray();

            foreach (TunaInboxMessage ib in messages)
            {
                inbox.MarkMessageAsRead(ib);

                // Only the first gift of each message is tracked, and ElementAt(0) throws
                // ArgumentOutOfRangeException for a message with no gifts.
                var gifts = ib.gifts.ElementAt(0);

                TrackTunaGift(gifts, ib.giftType);
            }

            // dynamic/inventory gifts
            var dynamicGifts = inbox.GetMessagesOfType<TunaInboxMessage>()
                .Where(ib => ib.command == TunaInboxMessage.Command.TUNA_GIFT
                             && ib.dynamicGift == DynamicGift.CommandType.VALID && !popupGiftTypes.Contains(ib.giftType) && !autoClaimGiftTypes.Contains(ib.giftType) && !ib.IsExpired)
                .SelectMany(ib =>
                {
                    easyOnline.MarkDynamicGiftAsPending(ib.dynamicGift);
                    return ib.gifts;
                });

            // AddRange enumerates the lazy query once. MarkDynamicGiftAsPending therefore runs for
            // each matching message at this point, as its gifts are copied, not when the query is
            // built.
            inbox.DynamicGifts.AddRange(dynamicGifts);

            // The array is rebuilt for popup types and also feeds the final check after the loop.
            messages = inbox.GetMessagesOfType<TunaInboxMessage>().Where(ib => ib.command == TunaInboxMessage.Command.TUNA_GIFT && popupGiftTypes.Contains(ib.giftType)).ToArray();

            // one or multiple popups are shown
            // each popup answer is followed by the next gift popup
            // if this was the last popup, the transaction timer is resumed
            foreach (TunaInboxMessage ib in messages)
            {
                Task nextTask = null;
                TunaInboxMessage copiedMessage = ib;

                // A valid dynamic gift stops the loop. It is marked pending, and no popup is added
                // for it or for any later message.
                if (copiedMessage.dynamicGift == DynamicGift.CommandType.VALID)
                {
                    easyOnline.MarkDynamicGiftAsPending(copiedMessage.dynamicGift);
                    break;
                }

                var dynamicGiftSender = mailCell.displayName;

                // Add returns a task and its continuation is attached immediately, so the loop
                // adds every popup without waiting for any answer.
                nextTask = compensationPopup.Add(
                    copiedMessage.commandProperty,
                    Translations.Get(Compensation.COMPENSATION_TITLEPREFIX + copiedMessage.commandProperty),
                    eventHandlerAccept: null,
                    eventHandlerClose: null,
                    buttonType1: Compensation.EButtonType.ACCEPT,
                    dynamicGiftSender: dynamicGiftSender,
                    gifts: copiedMessage.gifts.ToArray(),
                    serverMessageId: copiedMessage.id);

                nextTask = nextTask.ContinueWith<bool>(task =>
                {
                    // A fault other than OperationCanceledException marks the matching pending
                    // gift as processed; in the test lab with a non-empty body, this happens only
                    // when the popup button is released. A cancellation returns false before the
                    // message is marked read. A success marks the gift as not processed. Each
                    // processed assignment needs a pending gift with the same command, because
                    // FirstOrDefault returns null when none matches.
                    if (task.IsFaulted)
                    {
                        if ((!(task.Exception.InnerException is OperationCanceledException)))
                        {
                            // In the test lab, the popup shows the exception message at font size
                            // 30 under a short title. Each touch on the blocking background stops
                            // event propagation, and releasing the button turns it back on.
                            if (Ixtarex.Engine.UI.Diagnostics.Debug.inTestLab && compensationPopup.BodyLabel.Text != "")
                            {
                                compensationPopup.Title = "EJ";
                                ((Label)(compensationPopup.BodyLabel)).FontSize = 30;
                                compensationPopup.BodyLabel.Text = task.Exception.InnerException.Message;
                                TutorialOverlayContainer tutorialOverlayContainer = TutorialOverlayContainer.GetInstance();

                                tutorialOverlayContainer.GetSolidColourTouchBlockingBackground().OnTouched += (o, e) =>
                                {
                                    tutorialOverlayContainer.GetSolidColourTouchBlockingBackground().DisableEventPropagation();
                                };

                                compensationPopup.NormalButton.TouchReleased += (o, e) =>
                                {
                                    tutorialOverlayContainer.GetSolidColourTouchBlockingBackground().EnableEventPropagation();
                                    easyOnline.GetPendingDynamicGifts().FirstOrDefault(g => g.triggerTextOrCommand == copiedMessage.commandProperty).processed = true;
                                };
                            }
                            else
                            {
                                easyOnline.GetPendingDynamicGifts().FirstOrDefault(g => g.triggerTextOrCommand == copiedMessage.commandProperty).processed = true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        easyOnline.GetPendingDynamicGifts().FirstOrDefault(g => g.triggerTextOrCommand == copiedMessage.commandProperty).processed = false;
                    }

                    inbox.MarkMessageAsRead(copiedMessage);

                    var gifts = copiedMessage.gifts.ElementAt(0);

                    TrackTunaGift(gifts, copiedMessage.giftType);
                    return true;
                });
            }

            // if popup was not called resume transaction timer
            if (!(messages.Any(ib => ib.dynamicGift != DynamicGift.CommandType.VALID)))
            {
                handlePendingGifts();
            }
        }
    }
}
