/*
 * Runs the end-of-event reward flow for the next active social event. It logs an offer-shown event
 * when the event matches the type parameter, reloads context, settles state for each event type,
 * shows rewards and finally runs an optional follow-up command. A TenLevelChallengeEvent goes
 * through collectRewards. That method collects race rewards, shows the event status, plays one
 * view per spent-SKU reward in playEventRewardAnimation and picks a reward screen by star count.
 * Any other event gets the generic ended reward screen. The milestone index built during playback
 * decides whether currency and character rewards appear as small badges and icons or as full
 * animations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Levels;
using Game.PhotoWall;
using Game.Rewards;
using Game.SaveData;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent;
using Game.SocialEvents.Rewarding;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.UI.Flash;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class HandleSocialEventRewards<TSocialEvent> : AsyncCommand where TSocialEvent : SocialEvent
    {
        private Game.SocialEvents.SEMComponent sem;

        /// <summary>
        /// This command is optional; when it is null, a ten-level challenge event gets its
        /// CheckEvent(true) call instead.
        /// </summary>
        private AsyncCommand endedScreenCommand;

        public HandleSocialEventRewards(AsyncCommand endedScreenCommand)
        {
            sem = Find.First<Game.SocialEvents.SEMComponent>();

            this.endedScreenCommand = endedScreenCommand;
        }

        public override async Task ExecuteAsync()
        {
            // The event is used whatever its type; the TSocialEvent test only gates the tracking
            // below. A null event fails every is test, goes to the generic reward screen and then
            // reaches the ActiveState read, which needs a non-null event.
            SocialEvent eventObject = sem.GetNextActiveEventAny();

            if (eventObject is TSocialEvent)
            {
                string time = eventObject.EndedTimestampUtc.ToString();
                string type = eventObject.EventType.ToString();

                // Power-up reward events append the power-up to the type string, so a power-up X
                // gives TRIGGERPOWERUPREWARD_X. The cast requires Rewarding to be a
                // TriggerPowerUpRewarding for this event type.
                if (eventObject.EventType == SocialEvent.EType.TRIGGERPOWERUPREWARD)
                {
                    TriggerPowerUpRewarding triggerPowerUpRewarding = (TriggerPowerUpRewarding)eventObject.Rewarding;

                    type += "_" + triggerPowerUpRewarding.powerup;
                }

                TrackingAnalytics.eventRewardOfferShown(time, type, eventObject.EventName);
            }

            // The reload is awaited, so every later step, the spinner deactivation included, sees
            // the reloaded context.
            await new ReloadNgmContextCommand().Execute();

            // deactivate now that we have context
            if (eventObject is TriggerSpinnerEvent)
            {
                ((TriggerSpinnerEvent)eventObject).Deactivate();
            }

            // A milestone event grants every claim-all reward straight to the save, with source
            // SocialEvent, before any screen is shown, and then toggles its reward state.
            if (eventObject is MilestoneEvent)
            {
                foreach (QuantifiedReward item in eventObject.GetClaimAllRewards())
                {
                    PlayerSave.Instance.AddReward(item.Reward, item.Amount, RewardSource.SocialEvent);
                }

                ((MilestoneEvent)eventObject).ToggleRewardState(true);
            }

            if (eventObject is TenLevelChallengeEvent)
            {
                await collectRewards(eventObject);
            }
            else
            {
                RewardScreen rewardScreen = await new ShowSocialEventEndedRewardScreen(eventObject).Execute();
            }

            // CheckEvent(true) runs only for a ten-level challenge event, only when no follow-up
            // command was given, and only when navigation is not limited to OnlyBack.
            if (eventObject is TenLevelChallengeEvent && endedScreenCommand == null && Find.First<ApplicationLifecycleComponent>().NavigateImmediately != Ixtarex.CaptainPlanet.ApplicationLifecycleComponent.EDirection.OnlyBack)
            {
                await ((TenLevelChallengeEvent)eventObject).CheckEvent(true);
            }

            // A milestone event that is also FINISHED gets ToggleRewardState(true) a second time
            // here.
            if (eventObject.ActiveState == SocialEvent.EActiveState.FINISHED)
            {
                eventObject.ToggleRewardState(true);
            }

            if (endedScreenCommand != null)
            {
                await endedScreenCommand.Execute();
            }
        }

        /// <summary>
        /// Race rewards are collected before the status screen, and the spent-SKU rewards are read
        /// after that screen returns. spentSKUsRewards starts null and is passed by ref, and the
        /// method's return value is what drives the playback.
        /// </summary>
        private async Task collectRewards(SocialEvent eventObject)
        {
            IEnumerable<QuantifiedReward> spentSKUsRewards = null;
            IEnumerable<QuantifiedReward> spentSKUsRewardsOnlyNgm;
            await eventObject.CollectRaceRewardsWrapper();

            // The returned status decides whether a reward screen follows. When none is needed,
            // race rewards are collected again with true at the end.
            EventStatus endedScreen = await new ShowSocialEventEndedEventStatus((TenLevelChallengeEvent)eventObject).Execute();

            TenLevelChallengeEvent.ECompletionStatus completionStatus = ((TenLevelChallengeEvent)eventObject).GetCompletionStatus(PlayerSave.Instance);
            TenLevelChallengeEvent.CompletionStatus completionStatusReward = ((TenLevelChallengeEvent)eventObject).completionStatusReward;

            IEnumerable<QuantifiedReward> spentSKURewards = eventObject.GetSpentSKUsRewardsWrapper(ref spentSKUsRewards, out spentSKUsRewardsOnlyNgm);
            IEnumerable<QuantifiedReward> claimAllRewards = eventObject.GetClaimAllRewards();

            await playEventRewardAnimation(eventObject, spentSKURewards, completionStatusReward);

            if (endedScreen.IsRewardScreenNecessary)
            {
                RewardScreen rewardScreen;
                // A claim-all list that is not null, even an empty one, selects the three-argument
                // screen whatever the star count. Otherwise the star count picks the rewarding
                // passed in: null for zero stars, the default screen for one, and the second to
                // fifth rewarding for two to five stars.
                if (claimAllRewards != null)
                {
                    rewardScreen = await new ShowSocialEventEndedRewardScreen((TenLevelChallengeEvent)eventObject, null, (TenLevelChallengeEvent)eventObject).Execute();
                }
                else
                {
                    switch (completionStatus)
                    {
                        case TenLevelChallengeEvent.ECompletionStatus.ZERO_STARS:
                            rewardScreen = await new ShowSocialEventEndedRewardScreen((TenLevelChallengeEvent)eventObject, null).Execute();
                            break;
                        case TenLevelChallengeEvent.ECompletionStatus.ONE_STAR:
                            rewardScreen = await new ShowSocialEventEndedRewardScreen((TenLevelChallengeEvent)eventObject).Execute();
                            break;
                        case TenLevelChallengeEvent.ECompletionStatus.TWO_STARS:
                            rewardScreen = await new ShowSocialEventEndedRewardScreen((TenLevelChallengeEvent)eventObject, completionStatusReward.secondRewarding).Execute();
                            break;
                        case TenLevelChallengeEvent.ECompletionStatus.THREE_STARS:
                            rewardScreen = await new ShowSocialEventEndedRewardScreen((TenLevelChallengeEvent)eventObject, completionStatusReward.thirdRewarding).Execute();
                            break;
                        case TenLevelChallengeEvent.ECompletionStatus.FOUR_STARS:
                            rewardScreen = await new ShowSocialEventEndedRewardScreen((TenLevelChallengeEvent)eventObject, completionStatusReward.fourthRewarding).Execute();
                            break;
                        case TenLevelChallengeEvent.ECompletionStatus.FIVE_STARS:
                            rewardScreen = await new ShowSocialEventEndedRewardScreen((TenLevelChallengeEvent)eventObject, completionStatusReward.fifthRewarding).Execute();
                            break;
                        // An unlisted status returns before the Done step. Like every path through
                        // this block, it does not reach the final CollectRaceRewardsWrapper(true).
                        default:
                            return;
                    }
                }

                // Any exception from the Done step is caught, and only in that case is the screen
                // destroyed.
                try
                {
                    await new RewardScreen.Done(2, 1f).Execute(rewardScreen);
                }
                catch (Exception)
                {
                    if (rewardScreen != null)
                    {
                        rewardScreen.Destroy();
                    }
                }

                return;
            }

            await ((TenLevelChallengeEvent)eventObject).CollectRaceRewardsWrapper(true);
        }

        /// <summary>
        /// milestoneIndex starts at 0, or at -1 for a restartable event, and only the reward types
        /// below change it. A restartable event with no spent-SKU rewards shows nothing. For a
        /// non-restartable event the list must not be null, because the loop enumerates it.
        /// </summary>
        private async Task playEventRewardAnimation(SocialEvent eventObject, IEnumerable<QuantifiedReward> spentSKURewards, TenLevelChallengeEvent.CompletionStatus completionStatusReward)
        {
            int milestoneIndex = 0;

            if (eventObject.IsRestartable())
            {
                if (spentSKURewards == null)
                {
                    return;
                }

                milestoneIndex = -1;
            }

            bool hasLevelReward = false;

            foreach (QuantifiedReward reward in spentSKURewards)
            {
                // Every index update needs a completion status reward; without one the index keeps
                // its starting value for every reward.
                if (completionStatusReward != null)
                {
                    // An unlock pull resets the index only when it is already at 2 or more:
                    // multiplier 1 gives 0, 2 gives 1, 4 gives 2, and any other value leaves it
                    // unchanged. For example, an index of 3 after a multi-adventure inbox reward
                    // drops to 1 on a pull with multiplier 2.
                    if (reward.Reward.type == RewardType.UNLOCK_PULL && milestoneIndex >= 2)
                    {
                        HandleUnlockPulls.Reward pull = (HandleUnlockPulls.Reward)reward.Reward;

                        switch (pull.multiplier)
                        {
                            case 1:
                                milestoneIndex = 0;
                                break;
                            case 2:
                                milestoneIndex = 1;
                                break;
                            case 4:
                                milestoneIndex = 2;
                                break;
                        }
                    }
                    else if (reward.Reward.type == RewardType.INBOX_MULTIPLE)
                    {
                        // The multi-adventure message sets the index to 3 and any other message id
                        // sets it to 4, both above the low-milestone limit.
                        InboxMultipleReward inboxMultipleReward = (InboxMultipleReward)reward.Reward;

                        if (inboxMultipleReward.messageId == Inbox.MULTIADVENTURE)
                        {
                            milestoneIndex = 3;
                        }
                        else
                        {
                            milestoneIndex = 4;
                        }
                    }
                    else if (reward.Reward.type == RewardType.GENERIC)
                    {
                        GenericReward generic = (GenericReward)reward.Reward;

                        // Any of the three race dialogue strings marks a level reward and raises
                        // the index by one.
                        if (generic.eventString == Game.Narrative.NarrativeRaceData.DLGCLOSE
                            || generic.eventString == Game.Narrative.NarrativeRaceData.DLGINFO
                            || generic.eventString == Game.Narrative.NarrativeRaceData.DLGOBSTACLES)
                        {
                            hasLevelReward = true;

                            if (completionStatusReward != null)
                            {
                                milestoneIndex++;
                            }
                        }
                    }
                }

                // While IsLowMilestone holds (the index is 2 or less, which includes -1 and 0), a
                // currency reward gets a quantity badge. At 3 or more, a currency reward falls
                // through to the later type tests.
                if (reward.Reward is CurrencyReward && IsLowMilestone(milestoneIndex))
                {
                    await new ShowRewardQuantityBadge(true, reward).Execute();
                }
                else if (reward.Reward is ContinueUnlockableReward || reward.Reward is CharacterReward)
                {
                    // Unlockables and characters show an icon at a low index and a full animation
                    // otherwise.
                    if (IsLowMilestone(milestoneIndex))
                    {
                        await new ShowRewardIcon(true, reward).Execute();
                    }
                    else
                    {
                        await new ShowRewardAnimation(true, reward).Execute();
                    }
                }
                else if (reward.Reward.type == RewardType.KEY)
                {
                    await new ShowRewardIcon(true, reward).Execute();
                }
                else if (reward.Reward is GenericReward)
                {
                    GenericReward generic = (GenericReward)reward.Reward;

                    // hasLevelReward is never reset within the loop. Once a race dialogue reward
                    // has been seen, every later generic reward uses the level-reward view, while
                    // earlier generic rewards keep the inbox view.
                    if (hasLevelReward)
                    {
                        await new ShowLevelReward(generic).Execute();
                    }
                    else
                    {
                        await new ShowInbox(generic.eventString).Execute();
                    }
                }
                else if (reward.Reward is UnlockPhotoReward)
                {
                    await new ShowUnlockPhoto((UnlockPhotoReward)reward.Reward).Execute();
                }
                else if (reward.Reward is UnlockSpotReward)
                {
                    await new ShowUnlockSpot((UnlockSpotReward)reward.Reward).Execute();
                }
                else
                {
                    await new ShowReward(reward, true).Execute();
                }
            }
        }

        /// <summary>
        /// The limit is inclusive: 2 is still low and 3 is not.
        /// </summary>
        private bool IsLowMilestone(int milestoneIndex) => milestoneIndex <= 2;
    }
}
