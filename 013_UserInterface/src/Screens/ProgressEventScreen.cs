/*
 * Shows a progress event screen whose setup waits for the event data to load and can be cut short:
 * OnAddedToStage creates a cancellation source, and the async setup races the load against that
 * token before building anything. Setup then styles the buttons, places the character and bag
 * animations, draws the milestone icons, slides the menu in and fades the components in. When
 * Params reads as true, it also grants the first reward and any unclaimed milestone rewards, once
 * per PlayerPrefs key, before resuming the countdown. The play button, the visible close button
 * and timer expiry each lead to Game.CloseEventScreen, and OnRemovedFromStage cancels the setup
 * token.
 */
using Game;
using Game.DataTables;
using Game.Rewards;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    public class ProgressEventScreen : UIMenu
    {
        #region Components
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;

        public UIProgressBar progressBar;
        public Textfield textProgress_0;
        public Textfield textProgress_1;
        public Textfield textProgress_2;

        public MovieClip iconTick_0;
        public MovieClip iconTick_1;
        public MovieClip iconTick_2;

        public ProgressEventCursor cursor;
        public MovieClip render;
        public MovieClip renderBags;
        public MovieClip hitzoneBags;
        public UITimer timer;
        public UIButton btnPlay;
        public UIButton btnClose;
        #endregion Components

        #region Fields

        /// <summary>
        /// Components faded in together after the slide-in; the list is built during setup, so it
        /// is null until then.
        /// </summary>
        private List<object> fadeObjects;

        /// <summary>
        /// Character animation object: loaded during setup, enabled by ShowCharacter only when
        /// Params reads as true, and disabled again on removal.
        /// </summary>
        private GameObject minnieObject;
        private ChestContentTooltipBubble tooltip;
        private GameObject bagObject;
        /// <summary>
        /// Created anew on every OnAddedToStage and cancelled on removal, which ends the wait
        /// inside the async setup.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Passed to the slide and fade calls, and invoked on removal when it is not null.
        /// </summary>
        private TweenCancellationToken tcts;

        #endregion

        #region Inits and Destructors

        public ProgressEventScreen(ProgressEvent progressEvent) { }
        

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            // The token source must exist before the async setup starts, because the setup's first
            // step waits on it.
            base.OnAddedToStage(sender, e);
            cts = new CancellationTokenSource();
            // Fire-and-forget: the method is async void, so its completion and exceptions are not
            // observed here.
            OnAddedToStageAsync();
        }

        private async void OnAddedToStageAsync()
        {
            // Races the event's loading against cancellation; if the screen is removed first,
            // setup returns before touching any component.
            var cancelTask = cts.Token.WaitForCancellation();
            var completedTask = await Task.WhenAny(cancelTask, ((ProgressEvent)GameData.GetEvent(EventId)).WaitForLoadingFinished());
            if (completedTask == cancelTask)
            {
                return;
            }

            AudioManager.Instance.Play(67);

            // Tick icons and cursor are shown only when Params reads as true.
            SetItemVisible(Convert.ToBoolean(Params));

            // Init components
            bg.Init(textTitle);

            UIButton.SetStyle(btnPlay, UIButton.UIButtonStyle.GreenWood);
            btnPlay.SetContent(TextDatabase.ProgressEventScreen_Play);
            btnPlay.TouchTap += BtnPlay_TouchTap;

            // Set background
            bg.Width = Stage.StageWidth / scaleX;
            // The background covers the stage in local units, i.e. stage size divided by this
            // menu's scale; a 720 px stage at scaleY 2 gives 360.
            bg.Height = (int)(Stage.StageHeight / scaleY);

            UIButton.SetStyle(btnClose, UIButton.UIButtonStyle.Close);

            btnClose.TouchTap += BtnClose_TouchTap;

            string character = GameData.GetAvailableCharacterForEvent(EventId);

            MovieClip charMask = render.Content.getChildByName<MovieClip>("panelMask");
            minnieObject = Analytics.LoadComponents("minnieProgressEvent", true);
            minnieObject.GetComponent<FrameConfiguration>().SetConfiguration(Stage.StageWidth / scaleX, Stage.StageHeight / scaleY);

            minnieObject.SetLocalPosition(tempData.Position.x + render.Width, tempData.Position.y + render.Height - 150);
            // Disables the character once its intro animation has played.
            minnieObject.GetComponent<AnimatorComponent>().AnimationEnd += (go, animState) =>
            {
                if (animState.anim == "intro")
                    go.Enabled = false;
            };
            // Kept disabled here; ShowCharacter decides whether to enable it.
            minnieObject.Enabled = false;
            minnieObject.Enabled = false;

            ShowCharacter();

            // Load Bags animation
            bagObject = Analytics.LoadComponents("Bags");
            bagObject.GetComponent<FrameConfiguration>().SetConfiguration(Stage.StageWidth / scaleX, Stage.StageHeight / scaleY);
            // Only the offsets are divided by scale: with a 1280×720 stage at scale 2, x = 640 +
            // 32/2 = 656 and y = 720 − 120/2 = 660.
            bagObject.SetLocalPosition(Stage.StageWidth / 2 + Stage.StageWidth / 40 / scaleX, Stage.StageHeight - Stage.StageHeight / 6 / scaleY);
            bagObject.Enabled = false;

            // The bag animation is drawn inside renderBags and clipped by the panelMask clip taken
            // from render.
            renderBags.Content.addChild(bagObject.gameObject);
            renderBags.Content.mask = charMask;
            // Reparents the character under the background, so it is drawn and moved with it.
            minnieObject.gameObject.transform.SetParent(bg.gameObject.transform);
            
            var progressEvent = ((ProgressEvent)GameData.GetEvent(EventId));
            // Each PrepareIcons callback draws its bitmap at full size into the "spr" sprite of
            // the matching tick: visits into iconTick_0, plays into iconTick_1 and boosts into
            // iconTick_2, the same order as textProgress_0 to textProgress_2.
            progressEvent.PrepareIcons(MilestoneType.Visit, (visitsIcon =>
            {
                iconTick_0.getChildByName<Ixtarex.Engine.UI.Flash.Display.Sprite>("spr").Graphics.drawBitmapDataScaled(visitsIcon, 1, 1, (float)visitsIcon.width, (float)visitsIcon.height);
            }));
            progressEvent.PrepareIcons(MilestoneType.Play, (playsIcon =>
            {
                iconTick_1.getChildByName<Ixtarex.Engine.UI.Flash.Display.Sprite>("spr").Graphics.drawBitmapDataScaled(playsIcon, 1, 1, (float)playsIcon.width, (float)playsIcon.height);
            }));
            progressEvent.PrepareIcons(MilestoneType.Boost, (boostsIcon =>
            {
                iconTick_2.getChildByName<Ixtarex.Engine.UI.Flash.Display.Sprite>("spr").Graphics.drawBitmapDataScaled(boostsIcon, 1, 1, (float)boostsIcon.width, (float)boostsIcon.height);
            }));


            textTitle.AntiAliasType = AntiAliasType.ADVANCED;
            textDesc.AntiAliasType = AntiAliasType.ADVANCED;

            textProgress_0.AntiAliasType = AntiAliasType.ADVANCED;
            textProgress_1.AntiAliasType = AntiAliasType.ADVANCED;
            textProgress_2.AntiAliasType = AntiAliasType.ADVANCED;

            // UITimer
            timer.Init();
            // Timer expiry closes the screen; the countdown is resumed only after the whole intro
            // sequence has finished.
            timer.TimerEnded += (o, args) => { Game.CloseEventScreen(); };

            // Show Animation
            fadeObjects = new List<object>()
            {
                btnPlay, btnClose, render, textTitle, textDesc,
                textProgress_0, textProgress_1, textProgress_2,
                iconTick_0, iconTick_1, iconTick_2, cursor, timer
            };

            // Frame configurations are refreshed before the bag timeline starts, so it plays with
            // the stage-sized setup.
            foreach (var fc in bagObject.GetComponents<FrameConfiguration>())
                fc.Refresh();
            // The bag timeline and the 0.5 s elastic slide to MenuPosition.Y run together; setup
            // stops if the bag wait returns false or cancellation has fired, or if the slide
            // reports false.
            var tcsBag = bagObject.GetComponent<TimelineController>().Go<object>();
            var tt = StartCoroutine(MoveToImpl(transform, new Point2(0.0f, MenuPosition.Y), 0.5f, 0, Easing.ElasticEaseOut, tcts));
            if (!await tcsBag.AwaitTask(cancelTask) || cancelTask.IsCompleted) return;
            if (!await tt) return;


            // Progress values are set before the fade, so the components appear already filled in.
            InitProgress();
            if (!await AnimationUtils.FadeInObjects(fadeObjects, 1.0f, 1.5f, .0f, tcts)) return;

            if (Convert.ToBoolean(Params))
            {
                // Global position of render's origin, used as the start point of the flying
                // reward.
                var itemPos = render.Content.localToGlobal(new Point2(0, 0));

                // The PlayerPrefs key works as a once-only gate: only its presence is checked, and
                // it is written with the EventId after granting, so nothing is granted again while
                // any value is stored under it.
                if (false == PlayerPrefs.HasKey(AchievementManager.TAKE_MORE_REWARD))
                {
                    // The first quantified reward is granted here and ClaimAllUnclaimedRewards
                    // skips it; captain rewards go through RewardServices, all others into the
                    // pool.
                    var reward = ((ProgressEvent)GameData.GetEvent(EventId)).Progress.QuantifiedRewards.First();
                    if (reward.RewardDesc.Type is CaptainRewardType)
                        RewardServices.GrantCaptainReward(reward, RewardSource.ProgressEvent);
                    else
                        reward.CollectIntoPool();
                    
                    // claim rewards for all the unclaimed milestones
                    ClaimAllUnclaimedRewards();

                    PlayerPrefs.SetString(AchievementManager.TAKE_MORE_REWARD, EventId);
                }
                
                // The fly animation runs even when the rewards were already granted; a false
                // result ends setup before the timer resumes.
                if (!await FlyingObject.FlyFromButtonToDestination(itemPos, this, Destination.GUI)) return;
            }

            timer.Resume();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Shared visibility switch for the three milestone ticks and the cursor.
        /// </summary>
        private void SetItemVisible(bool visible)
        {
            iconTick_0.Visible = visible;
            iconTick_1.Visible = visible;
            iconTick_2.Visible = visible;
            cursor.Visible = visible;
        }

        private void ShowCharacter()
        {
            // The third progress label's color depends on Params; the character is only set up and
            // shown when Params reads as true.
            textProgress_2.TextColor = Convert.ToBoolean(Params) ? 0xffc51879 : 0xff74222C;
            if (Convert.ToBoolean(Params))
            {
                minnieObject.SetLocalPosition(tempData.Position.x + render.Width, tempData.Position.y + render.Height - 150);
                minnieObject.GetComponent<AnimatorComponent>().AnimationEnd += (go, animState) =>
                {
                    if (animState.anim == "intro")
                        go.Enabled = false;
                };


                // When the Outro animation fires, a sound plays and the fx_win effect is cast at
                // the character's current world position.
                Analytics.SetComponentsListener(minnieObject, "Outro", "", () =>
                {
                    AudioManager.Instance.Play(177);
                    EffectCache.Instance.Cast("fx_win", minnieObject.GetTransform().position);
                });

                // If the character is already enabled, returns without enabling it again.
                if (minnieObject.Enabled)
                    return;
                minnieObject.Enabled = true;
                minnieObject.Enabled = true;
            }
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            // The menu anchor is the stage center in local units, e.g. a 1280×720 stage at scale 2
            // gives (320, 180); it is set before base.OnResize runs.
            MenuPosition = new Point2((Stage.StageWidth / scaleX) / 2, (Stage.StageHeight / scaleY) / 2);
            base.OnResize(sender, e);
        }

        private void ClaimAllUnclaimedRewards()
        {
            // The list built during setup already holds the timer, so in that case the check adds
            // nothing.
            if (!fadeObjects.Contains(timer))
                fadeObjects.Add(timer);

            // Skip(1) leaves out the first reward, which the caller grants itself; of the rest,
            // only uncollected rewards are granted, each routed the same way as in the caller.
            var unclamibedrewards = ((ProgressEvent)GameData.GetEvent(EventId)).Progress.QuantifiedRewards.Skip(1).Where(qr => !qr.Collected).ToList();

            unclamibedrewards.ForEach(reward =>
            {
                // claim reward
                if (reward.RewardDesc.Type is CaptainRewardType)
                    RewardServices.GrantCaptainReward(reward, RewardSource.ProgressEvent);
                else
                    reward.CollectIntoPool();
            });
        }

        private void Bags_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            AudioManager.Instance.Play(76);
            Optional<GameObject> chest = TryGetOver(touchEvent.touch.position);

            if (chest == null)
            {
                return;
            }

            bagObject.Enabled = false;

            foreach (var bag in bagObject.GetComponentsInChildren<ChestRewardContainer>())
            {
                bag.GetComponent<AnimatorComponent>().tweenQueue = 0;
                ProbabilityModelRegistry modelRegistry = DataTables.ReadOnlyProbabilityTables().ProbabilityModels;
                ProbabilityModel model;
                QuantifiedReward reward;

                if(!string.IsNullOrEmpty(UserModel.Instance.MilestoneIdHolder))
                {
                    bag.Probability = int.Parse(UserModel.Instance.MilestoneIdHolder[6].ToString());
                    UserModel.Instance.MilestoneIdHolder = null;
                }
                if (bag.Probability < 3)
                {
                    model = modelRegistry.GetModel(bag.Probability == 1 ? "BronzeChestProby" : "SilverChestProby");
                    reward = ((ProgressEvent)GameData.GetEvent(EventId)).BonusChestProgress.QuantifiedRewards.First();
                    if (reward.RewardDesc.Type is CaptainRewardType)
                        RewardServices.GrantCaptainReward(reward, RewardSource.ProgressEvent);
                    else
                        reward.CollectIntoPool();
                }
                else
                {
                    model = modelRegistry.GetModel("GoldChestProby");
                    reward = ((ProgressEvent)GameData.GetEvent(EventId)).Progress.QuantifiedRewards.Last();
                }

                int chestIndex = model.Get<IRangedParam<Enum>>().GetElementIndex().Value;

                bag.GetComponent<FrameConfiguration>().Refresh();

                bag.AnimState = chestIndex == 1 ? "anim_open_bronze" : chestIndex == 2 ? "anim_open_silver" : "anim_open_gold";

                var popupLocation = touchEvent.touch.position;
                InitToolTip(chestIndex - 1);
                tooltip.Popup.Container.SetParent(render.Content);
                tooltip.Popup.Container.SetLocalPosition(0, 0);
                tooltip.Popup.Container.visible = false;
                var go = UIPopup.CreatePopup(tooltip.Popup, this, popupLocation * (1 / scaleX), GameObject.Find("DefaultTooltipLoader").GetComponent<ToolTip>(), false);

                Txt.Set(tooltip.Popup.textName, Txt.Get(reward.RewardDesc.Text));

                Sprite sprite = new Sprite();
                sprite.name = "spr";
                tooltip.Popup.Container.content.addChild(sprite);

                reward.RewardDesc.GetIcon(icon =>
                {
                    sprite.Graphics.drawBitmapDataScaled(icon, 1, 1, icon.width, icon.height);
                    sprite.name = reward.Collected ? "spr_captain" : "spr";
                });

                if (go != null)
                {
                    foreach (MovieClip mc in go.GetComponentsInChildren<MovieClip>())
                        mc.Visible = false;
                }
            }
        }

        /// <summary>
        /// Replaces any previous tooltip with a new one for the given index and initialises its
        /// popup.
        /// </summary>
        private void InitToolTip(int index)
        {
            tooltip = new ChestContentTooltipBubble(index);
            tooltip.Popup.Init();
        }
        private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Ends the pause, then reports collection and sets each milestone's RewardsCollected
            // to a one-element list holding 'Y'.
            EndPause();
            AudioManager.Instance.Play(515);

            var progressEvent = (ProgressEvent)GameData.GetEvent(EventId);

            progressEvent.SendCollectEvents();

            for (int i = 0; i < progressEvent.User.Milestones.Count; i++)
            {
                progressEvent.User.Milestones[i].RewardsCollected = new List<object>() { 'Y' };
            }


            // The screen is closed before any pending feedback screen is connected; when nothing
            // is pending, no other screen opens.
            Game.CloseEventScreen();
            var toCollect = GameData.GetUncollectedFeedback();
            if (toCollect.Any())
            {
                Game.ConnectFeedbackScreen(toCollect);
            }
        }

        

        private void ProgressEventScreen_EnterFrame(object sender, EventArgs e)
        {
            cursor.SetLocalPosition(progressBar.ThumbCenter.x / scaleX, progressBar.ThumbCenter.y / scaleY);
        }

        private void InitProgress()
        {
            var progressEvent = ((ProgressEvent)GameData.GetEvent(EventId));

            progressBar.Init();

            // The bar runs from 0 to EndingEnergyLevel, with a zone from 0 to StartingEnergyLevel;
            // the current Level is set with the second argument true, and ReachEnd is set when no
            // further milestone exists.
            progressBar.SetLimits(0, progressEvent.Progress.EndingEnergyLevel);
            progressBar.SetZone(0, progressEvent.Progress.StartingEnergyLevel);
            progressBar.SetValue(progressEvent.Level, true);
            progressBar.ReachEnd = !progressEvent.HasNextMilestone;

            // Every value change updates the progress circles; this handler is removed again on
            // removal from stage.
            progressBar.ValueChange += ProgressEventScreen_ProgressBarValueChange;

            // Init checkpoints
            Milestone.ByType<Visit>().Visit(visit =>
            {
                // Each label shows the remaining objective count of its milestone type as text.
                textProgress_0.Text = visit.ObjectiveRemainingToReach + "";
            });

            Milestone.ByType<Game.Play>().Visit(play =>
            {
                textProgress_1.Text = play.ObjectiveRemainingToReach + "";
            });

            Milestone.ByType<Boost>().Visit(boost =>
            {
                textProgress_2.Text = boost.ObjectiveRemainingToReach + "";
            });
        }



        private void ProgressEventScreen_ProgressBarValueChange(object sender, EventArgs e)
        {
            UpdateProgressCircles();
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Taps on a hidden close button are ignored, matching BackKeyHandler, which yields
            // null while the button is hidden.
            if(!btnClose.Visible)
                return;
            AudioManager.Instance.Play(508);
            Game.CloseEventScreen();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            btnPlay.TouchTap -= BtnPlay_TouchTap;
            btnClose.TouchTap -= BtnClose_TouchTap;

            ((InteractiveObject)progressBar.gameObject).EnterFrame -= ProgressEventScreen_EnterFrame;
            progressBar.ValueChange -= ProgressEventScreen_ProgressBarValueChange;

            // Cancels every timeline under the character object, so no animation keeps running
            // after removal.
            foreach (var minnie in minnieObject.GetComponentsInChildren<TimelineController>())
            {
                minnie.Cancel();
            }

            // Cancelling cts ends the pending wait in the async setup; tcts is invoked only when
            // it is set.
            cts?.Cancel();
            tcts?.Invoke();

            minnieObject.Enabled = false;
            UserTimeData.Instance.SetUnClosedEndScreen(false);
            
            base.OnRemovedFromStage(sender, e);
        }
        #endregion
        
        #region Properties

        public override InteractiveObject BackKeyHandler => btnClose.Visible ? btnClose : null;

        #endregion
    }
}
