/*
 * Runs the screen shown when a level is completed: it reveals the reward clips and the bonus gold
 * clip, then sends reward flyers to their slots. The constructor reads the user profile to decide
 * which character the unlock progress shows and which character a token reward goes to. It also
 * updates one of the two streak buttons. OnAddedToStage applies that choice through
 * InitCharacterTokenReward, reuses cached clips and starts the slide-down coroutine.
 * StartAnimation chains staggered tweens ending in OnStartAnimationComplete, which enables the
 * buttons. Every tween shares one cancellation token: SkipRewardAnimation invokes it and jumps to
 * the final state, and later calls check HasBeenInvoked to stop early.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using Game.Levels;
using Game.Rewards;
using Game.Scripts;
using Game.Utils;
using Game.Utils.Transitioning;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using System.Linq;
using Game.DataTables;
using Game.Characters;

namespace UserInterface.Screens
{
    [FastAccess]
    public partial class LevelCompleted : UIMenu
    {
        /// <summary>
        /// Used as the peak scale passed to endSlot.scaleTween when flyers land on the reward slot
        /// in OnTouchBigStarReward.
        /// </summary>
        private const float levelCompletedRewardEndScale = 1.4f; // this should be the same as scaleFrom/To in the beginning of LevelCompletedReward
        
        // Clip parts
        public MovieClip bg;
        public MovieClip starsHolder;
        public Textfield textTTC;
        public UITextField textRewards;
        /// <summary>
        /// Dereferenced in the constructor body, so it must already be non-null when the
        /// constructor runs; InitCharacterTokenReward later sets its character and starting token
        /// count.
        /// </summary>
        public CharacterUnlockProgress characterUnlockProgress;
        /// <summary>
        /// The constructor calls UpdateStreak on only one of the two streak buttons, chosen by
        /// whether LostStreak is positive.
        /// </summary>
        public ButtonWinStreak btnWinStreak;
        public ButtonDegradingWinStreak btnDegradingWinStreak;
        public MovieClip render;

        IReadOnlyList<QuantifiedReward> poolRewards;
        
        Sprite rewardsContainer;

        /// <summary>
        /// Shared instance taken from the object cache, so every showing reuses the same object;
        /// its rewardMcs entries 0 and 1 are addressed by index in the skip and flyer paths.
        /// </summary>
        public LevelEndBonusGold levelCompletedBonusGold { get; private set; }
        public LevelCompletedReward[] RewardMcs { get; private set; }
        /// <summary>
        /// One token registered on every tween this screen starts; once invoked,
        /// OnStartAnimationComplete, OnTouchBegin and SkipRewardAnimation return early.
        /// </summary>
        TweenCancellationToken tweenCancellationToken = new TweenCancellationToken();

        /// <summary>
        /// Set by LeaveGame and passed to both TriggerFlyers and TriggerRewards.
        /// </summary>
        bool left;
        /// <summary>
        /// Latched true on the first pass through StartFlyerAnims, so later touches or a LeaveGame
        /// call return immediately.
        /// </summary>
        bool StartFlyerAnimsCalled;

        CharacterData lastUnlockedCharacter;
        CharacterData rewardedCharacter; // This can be the lastUnlockedCharacter OR a random character
        /// <summary>
        /// True only when a CharacterToken reward exists and either every character is unlocked or
        /// none is unlocked yet.
        /// </summary>
        bool showCharacterTokenReward;

        public event Action OnFlyerAnimationCompleted;

        public Action OnCameraAnimationCompleted { private get; set; }

        Game.Components.BoardEdgeFade boardEdgeFade = new Game.Components.BoardEdgeFade();
        ClippingInfo originalClipping;
        int levelsCompleted;
        /// <summary>
        /// Created by StartAnimation; SkipRewardAnimation does nothing while it is still null, and
        /// StartBigStarAnimation appends to it.
        /// </summary>
        List<Tween> startAnimationTweenList;
        /// <summary>
        /// Kept so a repeated OnAddedToStage and OnStartAnimationComplete can stop the running
        /// coroutine.
        /// </summary>
        Coroutine levelSlideDownCoroutine;

        // Make sure the player cannot skip the reward animation until a certain amount of time has passed
        bool IsAnimationSkippable = false;
        public bool DisableSkipRewardAnimation { private get; set; }

        bool animateMoveCameraToCenterCharacterFinished = false;

        /// <summary>
        /// Rebuilt by AlignEventButtons; Anim1Completed attaches listeners to these, so
        /// AlignEventButtons must have run first.
        /// </summary>
        List<UIButton> visibleEventButtons;

        LevelType levelType;

        /// <summary>
        /// Example with characters A (unlocked), B and C (locked) and no token reward: the progress
        /// shows B and B is rewarded; with a token reward, the progress shows A, the token is not
        /// shown, and rewardedCharacter stays the random pick from B and C.
        /// </summary>
        public LevelCompleted(IReadOnlyList<QuantifiedReward> rewards, LevelType levelType) : base()
        {
            this.levelType = levelType;

            poolRewards = rewards;
            
            // Get last unlocked character
            lastUnlockedCharacter = UserProfile.Instance.CharacterProgressInfo.Characters.LastOrDefault(cd => cd.IsAvailableFromProgress);
            
            // Determine which character data have to be showed in character unlock progress
            var characterTokenReward = rewards.FirstOrDefault(reward => reward.dataType == QuantifiedReward.QuantifiedRewardDataType.CharacterToken);
            // The first locked character in profile order; null means every character is unlocked.
            var nextLockedCharacter = UserProfile.Instance.CharacterProgressInfo.Characters.FirstOrDefault(cd => !cd.IsAvailableFromProgress);
            
            // Get all characters that are not unlocked, then pick a random one as the rewarded character
            // We will update rewarded character data later
            List<CharacterData> allLockedCharacter = UserProfile.Instance.CharacterProgressInfo.Characters.Where(rd => !rd.IsAvailableFromProgress).ToList();
            // The Count check keeps GetRandomElement off an empty list; this random pick is only a
            // fallback that later branches may replace.
            rewardedCharacter = allLockedCharacter.Count > 0 ? allLockedCharacter.GetRandomElement() : null;

            // There is no locked character => switch to progress mode
            if (nextLockedCharacter == null)
            {
                // No character is left to unlock, so the progress widget switches mode instead of
                // being given a character.
                characterUnlockProgress.SetToProgressMode();

                // Still showing character token reward
                showCharacterTokenReward = characterTokenReward != null;

                // Update rewarded character data
                if (showCharacterTokenReward) rewardedCharacter = characterTokenReward.data as CharacterData;
            }
            else
            {
                // We have reward character token
                if (characterTokenReward != null)
                {
                    // The reward character is now unlocked
                    if (lastUnlockedCharacter != null)
                    {
                        characterUnlockProgress.UpdateCharacters(false, lastUnlockedCharacter, 0, 0);
                        showCharacterTokenReward = false;
                    }
                    else
                    {
                        characterUnlockProgress.UpdateCharacters(false, nextLockedCharacter, 0, 0);
                        
                        // Update rewarded character data
                        showCharacterTokenReward = true;
                        rewardedCharacter = characterTokenReward.data as CharacterData;
                    }
                }
                else
                {
                    characterUnlockProgress.UpdateCharacters(false, nextLockedCharacter, 0, 0);

                    showCharacterTokenReward = false;
                    
                    // Update rewarded character data
                    rewardedCharacter = nextLockedCharacter;
                }
            }

            // A positive LostStreak selects btnWinStreak; zero or less selects
            // btnDegradingWinStreak; both receive the same CurrentStreak.
            if (UserProfile.Instance.StreakInfo.LostStreak > 0)
            {
                btnWinStreak.UpdateStreak(UserProfile.Instance.StreakInfo.CurrentStreak);
            }
            else
            {
                btnDegradingWinStreak.UpdateStreak(UserProfile.Instance.StreakInfo.CurrentStreak);
            }
        }

        /// <summary>
        /// Runs from OnAddedToStage after the constructor has chosen rewardedCharacter. Example
        /// with TokenRequired 10 and CurrentTokensCollected 4: with an unlocked character,
        /// fromTokenCount = 10 - 4 - 1 = 5; without one, 4 - 1 = 3.
        /// </summary>
        void InitCharacterTokenReward()
        {
            // Force characterUnlockProgress to update when reward character token, otherwise it won't see that the AddProgress changed and won't do the animation nor increase collection amount
            if (showCharacterTokenReward)
            {
                characterUnlockProgress.lastUnlockedCharacter = rewardedCharacter;
                
                // Force update indicator when this is not the first time player collect character token
                if (lastUnlockedCharacter != null)
                {
                    characterUnlockProgress.fromTokenCount = rewardedCharacter.TokenRequired - rewardedCharacter.CurrentTokensCollected - 1;
                }
                else
                {
                    characterUnlockProgress.fromTokenCount = rewardedCharacter.CurrentTokensCollected - 1;
                }
            }
            else characterUnlockProgress.lastUnlockedCharacter = rewardedCharacter;
        }

        /// <summary>
        /// Order matters: the token state goes in first, then the cached bonus gold clip, the
        /// rewards container, the stamp background and the button layout, and only then the
        /// coroutine.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e); 
            
            InitCharacterTokenReward();

            // Animate the bonus gold movieclip
            if(!CachedObject.ExistsInCache("levelCompletedBonusGold_Cache"))
            {
                // Created only once; later showings reuse the cached instance.
                CachedObject.SetObjectInCache("levelCompletedBonusGold_Cache", new LevelEndBonusGold());
            }

            levelCompletedBonusGold = CachedObject.GetFromCache<LevelEndBonusGold>("levelCompletedBonusGold_Cache");
            // Resets the reused instance to frame 0 before positioning and counting.
            levelCompletedBonusGold.gotoAndStop(0);
            levelCompletedBonusGold.x = 320;
            levelCompletedBonusGold.y = 416;
            levelCompletedBonusGold.AnimateCountReward(20_066);

            // A new container is created and added to render on every OnAddedToStage call.
            rewardsContainer = new Sprite();
            rewardsContainer.name = "RewardsContainer";
            render.addChild(rewardsContainer);

            if(!CachedObject.ExistsInCache("LevelEndBonusGold_Cached"))
            {
                // The stamp clip is loaded once; the loader result and the clip are cached under
                // separate keys.
                CachedObject.SetObjectInCache("LevelEndBonusGold_ClipLoader", MovieClipLoader.Instance.Load("mc_level_end_stamp", null, 1, false));
                MovieClip bonusGoldBg = MovieClipLoader.Instance.Get("mc_level_end_stamp");
                bonusGoldBg.name = "bg";
                CachedObject.SetObjectInCache("LevelEndBonusGold_Cached", bonusGoldBg);
            }
            MovieClip bgBonusGold = CachedObject.GetFromCache<MovieClip>("LevelEndBonusGold_Cached");
            // When an earlier showing left a child named bg, it is removed and the cached stamp is
            // detached from its parent, so that single stamp is re-inserted at index 1 rather than
            // stacked.
            if(levelCompletedBonusGold.getChildByName("bg") != null)
            {
                levelCompletedBonusGold.removeChild(levelCompletedBonusGold.getChildByName("bg"));
                bgBonusGold.Parent?.removeChild(bgBonusGold);
            }
            levelCompletedBonusGold.addChildAt(bgBonusGold, 1);
            bgBonusGold.x = 0;
            bgBonusGold.y = 0;

            AlignEventButtons();
            
            // With this setting on, no coroutine is started; OnStartAnimationComplete sets it back
            // to false.
            if (Game.Storage.DynamicSettings.skipLevelCompleteAnimation) return;

            // Delaying and checking if user hasn't left the game
            if (levelSlideDownCoroutine != null) GameController.Instance.StopCoroutine(levelSlideDownCoroutine);
            levelSlideDownCoroutine = GameController.Instance.StartCoroutine(LevelSlideDownCoroutine());

        }

        /// <summary>
        /// Collects the visible streak buttons in array order and positions only the first.
        /// Example: if btnWinStreak is hidden and btnDegradingWinStreak is visible, the degrading
        /// button gets the scaled position.
        /// </summary>
        void AlignEventButtons()
        {
            visibleEventButtons = new List<UIButton>();
            UIButton[] buttons = { btnWinStreak, btnDegradingWinStreak };
            
            foreach(UIButton button in buttons)
            {
                if(button.visible)
                    visibleEventButtons.Add(button);
            }
            
            if(visibleEventButtons.Count == 0) return;

            UIButton btn = visibleEventButtons[0];
            btn.x = btn.y = 0;

            btn.x = StarRewardLocation.centerX * VisualSetup.scale;
            btn.y = 980 * VisualSetup.scale;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
        }

        /// <summary>
        /// Rescales to VisualSetup.scale and recenters on StarRewardLocation.center; bg is resized
        /// only when it is the rotation-aware type; the button layout is then redone.
        /// </summary>
        protected override void OnResize(object sender, EventArgs e)
        {
            // Resize whole component to fit the mobile screen rotation
            scaleX = VisualSetup.scale;
            scaleY = VisualSetup.scale;
            this.x = StarRewardLocation.center.x;
            this.y = StarRewardLocation.center.y;

            if(bg is GameController.GameGUI.rotationBGResizeGUI) ((GameController.GameGUI.rotationBGResizeGUI)bg).Resize();

            AlignEventButtons();
        }
        
        /// <summary>
        /// Worked delays for two RewardMcs plus two bonus gold clips: reveals start at 0.25, 0.40,
        /// 0.55 and 0.70, then bg starts at 0.85 and the finish tween fires at 0.85 + 1.1666 =
        /// 2.0166.
        /// </summary>
        void StartAnimation()
        {
            // The END game state event is sent when the reveal starts, not when it finishes.
            Unity.Services.Analytics.GameAnalyticsOld.Instance.OnGameStateChanged(Unity.Services.Analytics.GameAnalyticsOld.GameStateEvent.END, UserProfile.Instance);

            float delay = 0.25f;

            startAnimationTweenList = new List<Tween>();

            // RewardMcs come first and the bonus gold clips after them, which sets the reveal
            // order.
            List<LevelCompletedReward> levelCompletedRewards = RewardMcs.ToList();
            levelCompletedRewards.AddRange(levelCompletedBonusGold.rewardMcs);

            foreach (var levelCompletedReward in levelCompletedRewards)
            {
                CreateShowRewardTween(levelCompletedReward, ref delay, ref startAnimationTweenList);
            }
                      
            // Declared null first so the progress callback can read the tween's current value
            // through the variable.
            Tween bgTween = null;
            bgTween = Tween.To().Target(bg as MovieClip)
                .FloatPropertyTo("y", 130, 0.25f)
                .SetEaseEquation(EaseEquation.LINEAR)
                .SetDelay(delay)
                .SetCancellationToken(tweenCancellationToken)
                .SetProgressCallback(() =>
                {
                    if (transform.y + 130 > StarRewardLocation.center.y + bgTween.getCurrValue())
                    {
                        transform.y = StarRewardLocation.center.y + bgTween.getCurrValue();
                    }
                })
                .Start();
            startAnimationTweenList.Add(bgTween);
            
            // Create finish tween here so all we need to do is increase its delay later
            delay += 1.1666f;
            // Its callback runs OnStartAnimationComplete after the accumulated delay; because it
            // is on the shared token, invoking the token stops it too.
            Tween finishTween = Tween.To().Target(this)
                .Property("skipAnim", () => OnStartAnimationComplete())
                .SetLateCheck(() => IsAnimationSkippable && skipAnim)
                .SetDelay(delay)
                .SetCancellationToken(tweenCancellationToken)
                .Start();
            startAnimationTweenList.Add(finishTween);
        }

        /// <summary>
        /// Resets the skip flags, removes this GUI from the foreground scene, enables the buttons
        /// through Anim1Completed and stops the slide-down coroutine.
        /// </summary>
        void OnStartAnimationComplete()
        {
            if (tweenCancellationToken.HasBeenInvoked) return;

            batchTransition = false;
            DisableSkipRewardAnimation = false;
            Game.Storage.DynamicSettings.skipLevelCompleteAnimation = false;

            this.getForegroundScene<Scene>().RemoveGUI(this);
            
            Anim1Completed();

            if(levelSlideDownCoroutine != null)
            {
                GameController.Instance.StopCoroutine(levelSlideDownCoroutine);
            }
        }

        /// <summary>
        /// Each reward becomes visible, fades its alpha from 0 to 1 over 0.5s and starts shaking;
        /// the scaleX callback sets the tween's scale targets to the clip's current scale. The ref
        /// delay grows by 0.15 so the next reward starts later.
        /// </summary>
        void CreateShowRewardTween(LevelCompletedReward levelCompletedReward, ref float delay, ref List<Tween> tweenList)
        {
            Tween tweenShow = null;
            tweenShow = Tween.To().Target(levelCompletedReward)
                .BoolPropertyTo("visible", true).FloatPropertyFromTo("alpha", 0f, 1f, 0.5f).Property("scaleX", (Action<object>)delegate
                {
                    tweenShow.SetFloatTo("scaleX", levelCompletedReward.scaleX);
                    tweenShow.SetFloatTo("scaleY", levelCompletedReward.scaleY);
                })
                .Property("shake", (Action<object>)delegate
                {
                    levelCompletedReward.shake = true;
                })
                .SetDelay(delay)
                .SetCancellationToken(tweenCancellationToken)
                .Start();
            delay += 0.15f;
            tweenList.Add(tweenShow);
        }

        /// <summary>
        /// Drives the bonus gold frame and forwards each value to OnChildrenTimeChange_FastAccess;
        /// StartAnimation must have created startAnimationTweenList before this runs.
        /// </summary>
        void StartBigStarAnimation()
        {
            Tween tween = Tween.To().Target(levelCompletedBonusGold)
              .Float("frame", -1f, 0f, 30)
              .FloatProperty("frame",
                  delegate(object value)
                  {
                      levelCompletedBonusGold.OnChildrenTimeChange_FastAccess(null, (float) value);
                  })
              .Bool("enabled", true)
              .SetCancellationToken(tweenCancellationToken)
              .Start();
            startAnimationTweenList.Add(tween);
        }

        /// <summary>
        /// Runs in order: input is disabled, auto flyers are stopped, flyers go to the screen
        /// center alongside the title, then to the first matching slot while it pulses, then the
        /// big star hides and is consumed.
        /// </summary>
        async void OnTouchBigStarReward(object sender, TouchEventArgs touchEvent)
        {
            RemoveEventListeners();
            SetInputEnabled(false);

            RewardMcs.ForEach(reward => { if (reward.autoFly) reward.AbortAutoFly(); });

            LevelCompletedReward flyerIcon = (LevelCompletedReward) sender;
            DisplayObjectContainer endSlot = GetFirstRewardSlotFor(flyerIcon);

            // The shared start time is passed to ShowRewardTitle, with no offset.
            float currentTime = (float) UnityEngine.Time.time;

            // Trigger center end flyers
            await Task.WhenAll(
                FlyersUtils.FlyingCurrency(render, this.x + flyerIcon.x * flyerIcon.scaleX, this.y + flyerIcon.y * flyerIcon.scaleY, VisualSetup.layerWidth / 2 + 35f, VisualSetup.Height / 2, flyerIcon.rewardDatas),
                ShowRewardTitle(currentTime + 0f)
            );

            // Trigger right flyers
            await Task.WhenAll(
                FlyersUtils.FlyingCurrency(scrollPanel, render.x + this.x + flyerIcon.x * flyerIcon.scaleX, render.y + this.y + flyerIcon.y * flyerIcon.scaleY, endSlot.x, endSlot.y - scrollPanel.y + 400, flyerIcon.rewardDatas),
                endSlot.scaleTween(0.3f, levelCompletedRewardEndScale, 1, 1, 0.15f)
            );

            // Hide center big star
            await levelCompletedBonusGold.HideReward();
            // Consumed only after HideReward has finished.
            levelCompletedBonusGold.Consume();

            FlyerAnimsCompleted();
        }
        
        void RewardShowAnimTap(object sender, TouchEventArgs touchEvent)
        {
            SkipRewardAnimation();
        }

        /// <summary>
        /// Gives up unless skipping is allowed, the token is still unused and the reveal tweens
        /// exist. It then cancels all tweens and forces each clip into its final state.
        /// </summary>
        public void SkipRewardAnimation()
        {
            if (!IsAnimationSkippable) return;
            if (tweenCancellationToken.HasBeenInvoked) return;
            if (startAnimationTweenList == null) return;

            tweenCancellationToken.Invoke();
            
            OnStartAnimationComplete();
            
            foreach (var reward in RewardMcs)
            {
                reward.alpha = 1;
                reward.RemoveEventListeners();
            }

            if (levelCompletedBonusGold.rewardMcs[1].visible)
            {
                levelCompletedBonusGold.Consume();
                levelCompletedBonusGold.rewardMcs[0].alpha = 1;
                levelCompletedBonusGold.rewardMcs[1].alpha = 1;
                // Shows the profile's gold total directly, since no flyer will deliver it.
                levelCompletedBonusGold.rewardMcs[1].SetNumber(UserProfile.Instance.CurrentGold);
            }
            else
            {
                levelCompletedBonusGold.rewardMcs[0].alpha = 1;
            }

            // 30 matches the frame count that StartBigStarAnimation tweens over.
            levelCompletedBonusGold.frame = 30;
            levelCompletedBonusGold.enabled = false;
        }

        /// <summary>
        /// Re-enables input and attaches listeners to the visible start and ending buttons and to
        /// the event buttons gathered by AlignEventButtons.
        /// </summary>
        void Anim1Completed()
        {
            SetInputEnabled(true);

            foreach(UIButton btn in buttons.Where(btn => btn.visible))
            {
                if(btn is ButtonStartGame)
                    ((ButtonStartGame)btn).AddEventListeners();
                
                if(btn is ButtonEnding)
                    ((ButtonEnding)btn).AddEventListeners();
            }

            // Enable Event buttons
            foreach (UIButton btn in visibleEventButtons)
            {
                if (btn is ButtonEventBase) ((ButtonEventBase) btn).AddEventListeners();
            }
        }

        /// <summary>
        /// The parameters are optional so the method can also be called with no arguments; it does
        /// nothing once the token has been invoked.
        /// </summary>
        void OnTouchBegin(object s = null, TouchEventArgs touchEvent = null)
        {
            if(tweenCancellationToken.HasBeenInvoked) return;

            RewardMcs.ForEach(reward => { if(reward.autoFly) reward.AbortAutoFly(); });
            
            SkipRewardAnimation();
        }

        public async void StartFlyerAnims(object s = null, TouchEventArgs touchEvent = null, bool manualLeave = false)
        {
            if (StartFlyerAnimsCalled)
            {
                return;
            }
            
            if (IsAnimationSkippable)
            {
                return;
            }

            StartFlyerAnimsCalled = true;
            RemoveEventListeners();
            SetInputEnabled(false);

            // When the second bonus gold clip is visible but has no flyer icons, the gold is
            // consumed here and its number is set to the current gold.
            if(levelCompletedBonusGold.rewardMcs[1].visible)
            {
                // Check if bonusGold won't lose its reward
                if(levelCompletedBonusGold.rewardMcs[1].FlyerIcons.Count == 0)
                {
                    levelCompletedBonusGold.Consume();
                    levelCompletedBonusGold.rewardMcs[0].alpha = 1;
                    levelCompletedBonusGold.rewardMcs[1].alpha = 1;
                    levelCompletedBonusGold.rewardMcs[1].SetNumber(UserProfile.Instance.CurrentGold);
                }
            }
            
            foreach (LevelCompletedReward reward in RewardMcs)
            {
                if (reward.autoFly)
                {
                    reward.AbortAutoFly();
                }
            }

            // Both flyer groups start at the same time from the current transform position;
            // FlyerAnimsCompleted runs only after both finish.
            await Task.WhenAll(
                levelCompletedBonusGold.TriggerFlyers(scrollPanel, transform.x, transform.y, left),
                TriggerRewards(scrollPanel, transform.x, transform.y, left)
            );

            FlyerAnimsCompleted();
        }

        /// <summary>
        /// Has no effect on the flyers if StartFlyerAnims has already run, because of the
        /// StartFlyerAnimsCalled latch.
        /// </summary>
        public void LeaveGame(object param = null)
        {
            left = true;
            StartFlyerAnims(null, null, true);
        }
    }
}
