/*
 * Builds and runs the screen shown before a level starts. It holds the level title, the goal and
 * requirement panels, three booster slots with a random-booster video offer, the win-streak
 * buttons and a character carousel. OnAddedToStage reads the level info and the managers, then
 * builds every part in a fixed order and attaches the tap handlers. OnFocusIn refreshes the tween
 * cancellation token and plays the show animation, and OnRemovedFromStage cancels that token and
 * detaches handlers. The carousel events drive CollectionValueChanged, CharacterLoaded and
 * CharacterMoved, which place the per-character skill icons and unlock buttons kept in two
 * dictionaries keyed by character id. Both the play button and Close end in StartHideAnimation,
 * which pushes the StartMatch view once the start button has hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using Game.Boosters;
using Game.Characters;
using Game.Components;
using Game.DataTables;
using Game.Leaderboard;
using Game.Levels;
using Game.Rewards;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using UserInterface.Utils;
using BoosterSlot = UserInterface.MovieClips.BoosterSlot;
using Game.Tutorials;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using EndAttribute = Ixtarex.Aspects.FastAccessAttribute;

// ReSharper disable VirtualMemberCallInConstructor

namespace UserInterface.Screens
{
    [Aspect]
    public partial class LevelIntro : UIMenu
    {
        /// <summary>
        /// Declared with new, so LevelIntro.Redirection is a separate type that hides the inherited
        /// member of that name; it adds no members of its own.
        /// </summary>
        public new class Redirection : Redirections.Redirection
        {
        }

        /// <summary>
        /// Child name that StartShowAnimation matches to tween in the requirements panel, and that
        /// Close looks up in BtnContainer for its colour tween.
        /// </summary>
        public const string kRequirementsContainerName = "requirementsContainer";

        /// <summary>
        /// Fields tagged End use the alias of FastAccessAttribute; the constructor registers fast
        /// access support for this instance before any of them is read.
        /// </summary>
        [End] public TemplateBg bg;

        [End] public TopbarSlotLife topbarLife;

        [End] public ButtonCloseScreen btnClose;

        [End] public UIButton btnStart;

        //set in code, no need for FA
        public UIButton btnStartEvent;

        /// <summary>
        /// The three broken-heart animations are hidden on add, share one y computed by
        /// UpdateLevelFailedBrokenEventHeartAnimationPositionY, and are left out of the layout
        /// bounds in OnResize.
        /// </summary>
        [End] public LevelFailedBrokenHeartAnimation levelFailedBrokenHeartAnimation;

        [End] public LevelFailedBrokenEventHeartAnimation levelFailedBrokenEventHeartAnimation;

        [End]
        public LevelFailedBrokenHeartLevelChallengeAnimation levelFailedBrokenHeartLevelChallengeAnimation;

        /// <summary>
        /// Shows the level's numeric name, with a space put between its text prefix and its
        /// trailing digits in OnAddedToStage.
        /// </summary>
        [End] public LevelDisplay level;

        /// <summary>
        /// Hidden until SetRequirements finds objectives or requirement captions to list.
        /// </summary>
        [End] public Textfield textGoals;

        /// <summary>
        /// The three slots start with their progress bar, ad icon and currency hidden. Their labels
        /// show the player's stored booster counts.
        /// </summary>
        [End] public BoosterSlot boosterBomb;

        [End] public BoosterSlot boosterRocket;

        [End] public BoosterSlot boosterDiscoBall;

        /// <summary>
        /// Random-booster video button; visible while the random booster provider reports that not
        /// every booster has reached its maximum.
        /// </summary>
        [End] public ButtonLevelIntroAd btnAd;

        /// <summary>
        /// Serves both as the mask for the character selector and as the clip source for the
        /// requirements container's rectangle mask.
        /// </summary>
        [End] public MovieClip characterAreaMask;

        /// <summary>
        /// Its height is compared with requirementsContainer's in LevelIntro_EnterFrame to pick
        /// frame "1" or "2".
        /// </summary>
        [End] public MovieClip bgRequirements; //set from code of FA not enough

        [End] public UIButton btnInfo;

        [End] public UIButton btnLeft;

        [End] public UIButton btnRight;

        /// <summary>
        /// Added to this screen in SetUnlockableCharacter for booster-unit levels; its y follows
        /// the broken-heart animations.
        /// </summary>
        [End] public CharacterSelectionTooltip tooltip;

        /// <summary>
        /// Declared with new to hide an inherited member of the same name; initialised with the
        /// win-streak manager and shown only while that manager is active.
        /// </summary>
        [End] public new ButtonWinStreak btnWinStreak;

        [End] public ButtonDegradingWinStreak btnDegradingWinStreak;

        [End] public ButtonLimitedCharacter btnLimitedCharacter;

        [End] public Textfield textEventDoubleScore;

        [End] public Textfield textLocked;

        /// <summary>
        /// Shared unlock button for the centred character; CollectionValueChanged turns it on only
        /// for a locked character when the unlock feature is enabled.
        /// </summary>
        [End] public UIButton btnUnlock;

        /// <summary>
        /// Holds every objective, score and caption panel built by SetRequirements, stacked top to
        /// bottom.
        /// </summary>
        [End] public Sprite requirementsContainer;

        [End] public MovieClip iconEventDoubleScore;

        /// <summary>
        /// Routes the back key to the close button, so it takes the same path as tapping close.
        /// </summary>
        public override InteractiveObject BackKeyHandler => btnClose;

        /// <summary>
        /// Parent for the per-character currency icons made in InitBonusIcon; the same container is
        /// handed to StartMatch.
        /// </summary>
        private DisplayObjectContainer skillIconRoot;

        /// <summary>
        /// InitBonusIcon stops before creating an unlock button whenever this is null.
        /// </summary>
        private DisplayObjectContainer unlockButtonRoot;
        /// <summary>
        /// Skill icons keyed by character id. They are filled with Dictionary.Add, so a repeated id
        /// in allCharacters would throw ArgumentException.
        /// </summary>
        private readonly Dictionary<int, MovieClip> skillIcons = new Dictionary<int, MovieClip>();
        /// <summary>
        /// Unlock buttons keyed by character id, filled in InitBonusIcon; missing ids are skipped
        /// with TryGetValue.
        /// </summary>
        private readonly Dictionary<int, MovieClip> TLEUnlockButtons = new Dictionary<int, MovieClip>();

        /// <summary>
        /// Steps the carousel through allCharacters with btnLeft and btnRight and reports the
        /// centred index to CollectionValueChanged.
        /// </summary>
        public CollectionController CollectionController { get; private set; }

        /// <summary>
        /// Carousel order. InitCharacterDisplay and CollectionValueChanged index into it, so it
        /// must be filled before InitCharacterDisplay runs.
        /// </summary>
        private CharacterData[] allCharacters;
        private CharacterSelector characterSelector;
        /// <summary>
        /// When true, SetRequirements adds the retry requirement to the level.
        /// </summary>
        private readonly bool retrying;

        /// <summary>
        /// When set, SetRequirements adds a booster reminder caption, and OnFocusIn starts the
        /// random-booster flow on its own if the ad button is usable.
        /// </summary>
        private readonly BoosterReminderEventArgs boosterReminderEventArgs;
        private LevelInfo levelInfo;
        private ItemDataTable itemDataTable;
        private CharacterManager characterManager;

        /// <summary>
        /// Set by InitVideoButton. Until then UpdateBtnAdVisibility returns without changing
        /// anything.
        /// </summary>
        private RandomBoosterRewardGiver randomBoosterManager;
        private int slot;
        /// <summary>
        /// Event button groups aligned by AlignEventButtons; null or empty leaves that method with
        /// nothing to do.
        /// </summary>
        private UIButton[] eventButtons;

        //creates new token every time we modify IU on runtime so that when leaving screen old tweens are invalidated
        private TweenCancellationToken tct;

        /// <summary>
        /// Only stores the two options. Every display setup waits for OnAddedToStage, so the
        /// defaults give a plain intro with no retry or reminder caption.
        /// </summary>
        public LevelIntro(bool retrying = false,
            BoosterReminderEventArgs boosterReminderEventArgs = null) : base("levelIntro")
        {
            //fast access support
            FastAccessSupport.AddFastAccessSupport(this);

            this.retrying = retrying;
            this.boosterReminderEventArgs = boosterReminderEventArgs;
        }

        /// <summary>
        /// Order matters here. levelInfo, itemDataTable and characterManager must be set before the
        /// Init/Set calls that read them, and allCharacters must be filled before
        /// InitCharacterDisplay: by SetUnlockableCharacter for a booster unit, otherwise in the
        /// first proposers' order.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            // Base setup runs first so the inherited Params, BtnContainer and display members are
            // ready for the steps below.
            base.OnAddedToStage(sender, e);

            btnClose.tabEnabled = false;

            // Params.Level selects the level; every Init and Set step below reads this levelInfo.
            levelInfo = AppInstance.LevelManager.GetLevelInfo(Params.Level);
            itemDataTable = PlayerRef.ItemDataTable;
            characterManager = PlayerRef.CharacterManager;

            // Booster-unit levels get the reordered list from SetUnlockableCharacter; other levels
            // use the first proposers in table order.
            if (characterManager.IsBoosterUnit[levelInfo.UnitType])
                SetUnlockableCharacter();
            else
                allCharacters = AppInstance.CharacterDataTable.GetCharacterArrayFromList(AppInstance.CharacterDataTable.GetFirstProposerCharacters().ToList());

            playPauseBtn.visible = false;

            // Each slot is reset to frame "1" with its progress bar, ad icon and currency hidden,
            // before InitBoosterSlots sets labels and RefreshBoosterSlots adjusts icons.
            BoosterSlot[] boosterSlots = {boosterBomb, boosterRocket, boosterDiscoBall};

            foreach (BoosterSlot boosterSlot in boosterSlots)
            {
                boosterSlot.progressBar.gotoAndStop("1");
                boosterSlot.progressBar.visible = false;
                boosterSlot.advertisingIcon.visible = false;
                boosterSlot.currency.visible = false;
            }

            textGoals.visible = false;
            // InitBoosterSlots calls UpdateBtnAdVisibility while randomBoosterManager is still
            // null, so that call does nothing; InitVideoButton, run after it, sets the manager and
            // repeats the check.
            InitBoosterSlots();
            SetRequirements();
            // Needs allCharacters, itemDataTable and characterManager from the lines above.
            InitCharacterDisplay();
            InitVideoButton();
            // These start hidden. StartShowAnimation shows the win-streak buttons when their
            // managers are active, and CollectionValueChanged shows btnUnlock.
            textLocked.visible = false;
            btnUnlock.visible = false;
            btnUnlock.tabEnabled = false;
            tooltip.visible = false;
            btnWinStreak.visible = false;
            btnDegradingWinStreak.visible = false;
            btnLimitedCharacter.visible = false;
            btnLimitedCharacter.tabEnabled = false;

            // Inserts one space between a leading run of non-digits and the digits that end the
            // name, so "Level12" becomes "Level 12". A name without such a prefix, or one that
            // does not end in digits, is left unchanged.
            level.text = Regex.Replace(levelInfo.NumericName, @"(^[^\d]+)(\d+)$", "$1 $2");
            bg.SetTemplateTitle(levelInfo.Title);
            SetCurrentLives();
            btnStart.tabEnabled = false;
            btnStart.SoundId = SoundID.playLevel;
            // Attached here and removed by BtnPlay_TouchTap or at the end of Close, so the start
            // tap is handled once.
            btnStart.TouchTap += BtnPlay_TouchTap;

            // btnInfo may be absent, hence the null-conditional; OnRemovedFromStage removes the
            // listener the same way.
            btnInfo?.AddEventListener<TouchEventArgs>(TouchEvent.TOUCH_TAP, BtnInfo_TouchTap);

            // Both win-streak buttons get their manager before their tap handlers are attached;
            // OnRemovedFromStage detaches both handlers.
            btnDegradingWinStreak.Init(AppInstance.WinStreakManager);
            btnDegradingWinStreak.TouchTap += BtnDegradingWinStreak_TouchTap;

            btnWinStreak.Init(AppInstance.WinStreakManager);
            btnWinStreak.TouchTap += BtnWinStreak_TouchTap;

            btnLimitedCharacter.Init(PlayerRef, PlayerSave, Platform);

            BIHelper.Screen(CurrentScreenState.LevelIntro);
            // Requests the leaderboard for the current level while the intro is shown.
            PlayerRef.LeaderboardManager.GetLeaderboard(PlayerRef.LevelManager.GetCurrentLevel());
            // Runs after the buttons are initialised and may grant the next win-streak booster and
            // save the player.
            UpdateWinStreakBoosters();

            // The animations stay hidden; only their y is set here. LevelIntro_EnterFrame repeats
            // the same positioning.
            levelFailedBrokenHeartAnimation.Visible = false;
            levelFailedBrokenEventHeartAnimation.Visible = false;
            levelFailedBrokenHeartLevelChallengeAnimation.Visible = false;
            UpdateLevelFailedBrokenEventHeartAnimationPositionY();
        }

        /// <summary>
        /// For booster-unit levels, moves characters the filter reports as locked toward the end of
        /// the first-proposer list and keeps the rest in order. With [A locked, B, C]: at i=0 A is
        /// swapped down to give [B, C, A]; at i=2 A is already last, so the result is [B, C, A].
        /// When filterBoosterUnlocks is false nothing moves.
        /// </summary>
        private void SetUnlockableCharacter()
        {
            // Puts the character tooltip on this screen for booster-unit levels only.
            addChild(tooltip);
            CharacterDataTable characterDataTable = AppInstance.CharacterDataTable;
            List<CharacterData> data = characterDataTable.GetFirstProposerCharacters().ToList();
            CharacterFilter filter = AppInstance.CharacterManager.Filter;
            for (int i = 0; i < data.Count; i++)
            {
                var shouldShuffleDown = filter.filterBoosterUnlocks && !filter.IsUnlocked(data[i].Id, PlayerRef);
                if(shouldShuffleDown)
                {
                    int j = i;
                    // Swaps the element one step at a time up to the last index, so every element
                    // after it shifts one place left.
                    while (j < data.Count - 1)
                    {
                        CharacterData temp = data[j];
                        data[j] = data[j + 1];
                        data[j + 1] = temp;

                        j++;
                    }
                }
            }

            allCharacters = characterDataTable.GetCharacterArrayFromList(data);
        }

        /// <summary>
        /// Ignored while the button's tap is disabled. Otherwise it records the source for
        /// analytics (only when BIHelper exists) and sets the current level before pushing the
        /// win-streak page.
        /// </summary>
        private void BtnWinStreak_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (!btnWinStreak.Button.TapEnabled)
                return;

            if (BIHelper != null)
            {
                BIHelper.LastActionFrom = "levelIntro";
            }

            AppInstance.CurrentLevel = PlayerRef.LevelManager.GetCurrentLevel();
            PushView(new WinStreakFirstPage());
        }

        /// <summary>
        /// Same flow as the win-streak tap, but it writes BIHelper.LastActionFrom without a null
        /// check and pushes the rotating booster page.
        /// </summary>
        private void BtnDegradingWinStreak_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (!btnDegradingWinStreak.Button.TapEnabled)
                return;

            BIHelper.LastActionFrom = "levelIntro";
            AppInstance.CurrentLevel = PlayerRef.LevelManager.GetCurrentLevel();
            PushView(new RotatingBoosterPage());
        }

        /// <summary>
        /// Awaits the practice manager's lives request for the character's special skill, then
        /// refreshes the redirection factory and takes the out-of-lives popup from it. The popup's
        /// character is marked with the out-of-lives redirection, and for coin-priced lives this
        /// screen is stored as the previous screen before the popup is pushed.
        /// </summary>
        private async void ShowOutOfLives(OutOfLives.Redirection obj)
        {
            await AppInstance.PracticeManager?.RequestLivesForSkill((int) obj.CharacterData.SpecialSkillId);

            UpdateRedirectorFactory();
            var outOfLives = RedirectionFactory.GetPopup(OutOfLives.Redirection.Type);

            var character = outOfLives.CharacterData;

            Game.DataTables.CurrencyType lifeType = character.GetLimitedLifeType();

            character.Redirection = OutOfLives.Redirection.Type;

            if (lifeType == Game.DataTables.CurrencyType.COINS)
            {
                AppInstance.BIHelper.CurrentCharacter.PreviousScreen = this;
            }

            PushView(outOfLives);
        }

        /// <summary>
        /// Returns early before InitVideoButton has set the manager; after that the ad button shows
        /// only while not all boosters have reached their maximum.
        /// </summary>
        private void UpdateBtnAdVisibility()
        {
            if (randomBoosterManager == null)
                return;

            btnAd.visible = randomBoosterManager.AllBoostersHaveReachedMaximum == false;
        }

        private void InitVideoButton()
        {
            randomBoosterManager = AppInstance.RandomBoosterProvider;
            UpdateBtnAdVisibility();

            // The "used" marker stays hidden until RandomBoosterSequence finds every booster used.
            bg.TemplatePanel.btnAdUsed.visible = false;
        }

        /// <summary>
        /// Lays out the requirements again and compares heights. If the container is taller than
        /// the background, the background switches to frame "2" and gets its earlier height back.
        /// Example: background 400, container 520, so it overflows, shows frame "2" and is reset to
        /// 400.
        /// </summary>
        private void LevelIntro_EnterFrame(object sender, EventArgs e)
        {
            UpdateLevelFailedBrokenEventHeartAnimationPositionY();
            if (bgRequirements != null)
            {
                requirementsContainer?.layOut();

                float requirementsHeight = bgRequirements.height;
                bool isRequirementsOverflow = requirementsHeight < requirementsContainer.height;

                bgRequirements.gotoAndStop(isRequirementsOverflow ? "2" : "1");

                if (isRequirementsOverflow)
                {
                    bgRequirements.height = requirementsHeight;
                }
            }
        }

        /// <summary>
        /// Turns off touch input, then builds one tween sequence over every BtnContainer child,
        /// chosen by child name. Each tween is inserted at time 0 so all of them play together, and
        /// a last appended step re-enables tabbing on every button. The sequence carries tct, so
        /// invoking the token on removal cancels it.
        /// </summary>
        private void StartShowAnimation()
        {
            AppInstance.Touch.SetInputEnabled(false);
            // When difficulty parameters changed, the ad button and booster slots show frame 3 and
            // the degrading-streak button frame 8 instead of their usual frames.
            bool difficultChanged = AppInstance.DifficultyPatternManager != null &&
                                    AppInstance.DifficultyPatternManager.LevelParametersChanged;

            TweenSequence sequence =
                Tween.SequenceInitialize(false, tct);

            for (int i = 0; i < BtnContainer.numChildren; i++)
            {
                sequence.Append(0);

                // Every BtnContainer child is cast to UIButton, so a child of another type would
                // throw InvalidCastException here.
                UIButton btn = (UIButton) BtnContainer.getChildAt(i);

                if (btn.name == PopupTemplate.kBtnCloseContainerName)
                {
                    // The close-button container is tweened out while the other parts are tweened
                    // in.
                    sequence.Insert(0, btn.BeginTweenHide(false));
                }
                else if (btn.name == StartButton.kBtnPlayName)
                {
                    sequence.Insert(0, btn.BeginTweenShow(false));
                }
                else if (btn.name == kRequirementsContainerName)
                {
                    sequence.Insert(0, requirementsContainer.BeginTweenShow(true));
                    sequence.Insert(0, bgRequirements.BeginTweenShow(true));
                }
                else if (btn.name == ButtonAccessories.kBtnAdName)
                {
                    sequence.Insert(0, btn.BeginTweenShow(false));

                    // Picks frame 3 or 1; when the button's animation completes, TryStartAdAnim
                    // sets it back to frame 1 if it stopped on frame 116.
                    btn.gotoAndStop(difficultChanged ? 3 : 1);

                    btn.AddEventListener<Event>(Event.ANIMATION_COMPLETE, (a) => { TryStartAdAnim(btnAd); });
                }
                else if (btn.name == BtnInfo.kBtnInfoName)
                {
                    sequence.Insert(0, btn.BeginTweenShow(false));
                }
                else if (btn.name == ButtonLevelIntroAd.kBtnUsedAdName)
                {
                    sequence.Insert(0, btn.BeginTweenHide(false));
                }
                else if (btn.name == BoosterSlot.kBoosterBombName)
                {
                    sequence.Insert(0, btn.BeginTweenShow(false));

                    var cbs = (BoosterSlot) btn;

                    cbs.advertisingIcon.visible = false;

                    // Frame choice: 3 if difficulty changed, otherwise 4 when every random booster
                    // has been used (particle shown), otherwise 1. Example: difficulty unchanged
                    // and all used gives frame 4.
                    var showBoosterParticle = randomBoosterManager.AllBoostersHaveBeenUsed;

                    cbs.particleWhich.visible = showBoosterParticle;
                    cbs.gotoAndStop(difficultChanged ? 3 : showBoosterParticle ? 4 : 1);

                    // The reset listener is attached only when no particle is shown.
                    if (cbs.particleWhich.visible == false)
                    {
                        btn.AddEventListener<Event>(Event.ANIMATION_COMPLETE,
                            (a) => { TryStartBoosterAnim(cbs); });
                    }

                    // Only the bomb slot also moves its particle to the "over" frame.
                    if (cbs.particleWhich != null)
                    {
                        cbs.particleWhich.visible = showBoosterParticle;
                        cbs.particleWhich.gotoAndStop("over");
                    }
                }
                else if (btn.name == BoosterSlot.kBoosterRocketName)
                {
                    sequence.Insert(0, btn.BeginTweenShow(false));

                    var cbs = (BoosterSlot) btn;

                    cbs.advertisingIcon.visible = false;

                    bool showBoosterParticle = randomBoosterManager.AllBoostersHaveBeenUsed;

                    cbs.particleWhich.visible = showBoosterParticle;
                    cbs.gotoAndStop(difficultChanged ? 3 : showBoosterParticle ? 4 : 1);

                    if (cbs.particleWhich.visible == false)
                    {
                        btn.AddEventListener<Event>(Event.ANIMATION_COMPLETE,
                            (a) => { TryStartBoosterAnim(cbs); });
                    }
                }
                else if (btn.name == BoosterSlot.kBoosterDiscoBallName)
                {
                    sequence.Insert(0, btn.BeginTweenShow(false));

                    var cbs = (BoosterSlot) btn;

                    cbs.advertisingIcon.visible = false;

                    bool showBoosterParticle = randomBoosterManager.AllBoostersHaveBeenUsed;

                    cbs.particleWhich.visible = showBoosterParticle;
                    cbs.gotoAndStop(difficultChanged ? 3 : showBoosterParticle ? 4 : 1);

                    if (cbs.particleWhich.visible == false)
                    {
                        btn.AddEventListener<Event>(Event.ANIMATION_COMPLETE,
                            (a) => { TryStartBoosterAnim(cbs); });
                    }
                }
                else if (btn.name == ButtonWinStreak.kBtnName)
                {
                    // Shown and played from frame 1 only while the win-streak manager is active;
                    // otherwise it stays hidden from OnAddedToStage.
                    if (AppInstance.WinStreakManager.Active)
                    {
                        btnWinStreak.visible = true;
                        sequence.Insert(0, btn.BeginTweenShow(false));
                        btn.GotoAndPlay(1);
                    }
                }
                else if (btn.name == ButtonDegradingWinStreak.kBtnName)
                {
                    // If the degrading streak is active and its booster buttons are not all
                    // hidden, the visit is counted and saved and the button shown. If every
                    // booster button is hidden, the streak is stopped and reset.
                    if (AppInstance.DegradingWinStreakManager.Active &&
                        AppInstance.DegradingWinStreakManager.AreAllBoosterButtonsHidden() == false)
                    {
                        GameStats.Instance.AddDegradingWinStreak();
                        PlayerSave.Save();
                        btnDegradingWinStreak.visible = true;
                        bool hasRemaingAmount = AppInstance.DegradingWinStreakManager.HasRemainingAmount();

                        // Without a remaining amount the button is made visible but gets no show
                        // tween and no frame change.
                        if (hasRemaingAmount)
                        {
                            AppInstance.DegradingWinStreakManager.InvokeBoosterNotify();
                            sequence.Insert(0, btn.BeginTweenShow(false));

                            bool showBoosterParticle =
                                randomBoosterManager.AllBoostersHaveBeenUsed;

                            btnDegradingWinStreak.particleWhich.visible = showBoosterParticle;

                            // Frame 8 if difficulty changed, 7 when every random booster has been
                            // used, otherwise 5.
                            btn.gotoAndStop(difficultChanged ? 8 : showBoosterParticle ? 7 : 5);

                            if (btnDegradingWinStreak.particleWhich.visible == false)
                            {
                                // The delay is effectively zero; the completion callback inside
                                // the sequence makes the particle visible.
                                TweenProperties particleYellowStarsProperties = new TweenProperties {Delay = 1E-45f};

                                particleYellowStarsProperties.Complete(
                                    obj =>
                                    {
                                        btnDegradingWinStreak.particleWhich.visible = true;
                                    });

                                sequence.Insert(0, particleYellowStarsProperties);

                                btn.AddEventListener<Event>(Event.ANIMATION_COMPLETE,
                                    (a) => { TryStartBoosterAnim(btnDegradingWinStreak); });
                            }
                        }
                    }
                    else if (AppInstance.DegradingWinStreakManager.Active &&
                             AppInstance.DegradingWinStreakManager.AreAllBoosterButtonsHidden())
                    {
                        GameStats.Instance.StopDegradingWinStreak();
                        AppInstance.DegradingWinStreakManager.Reset();
                    }
                }
                else if (btn.name == ButtonLimitedCharacter.kName)
                {
                    sequence.Insert(0, btn.BeginTweenShow(false));
                }
                else if (btn.name == StartEventButton.kName ||
                         btn.name == StartEventButton.kFlashName ||
                         btn.name == StartEventButton.kHappyName ||
                         btn.name == StartWildExpansionEventButton.kName)
                {
                    // Event start buttons get the play sound, and each character icon under chars
                    // is resized and placed from the button's position and scale.
                    btn.SoundId = SoundID.playLevel;

                    for (int j = 0; j < btn.chars.numChildren; j++)
                    {
                        DisplayObject child = btn.chars.getChildAt(j);
                        MovieClip sprite = (MovieClip) child;

                        UpdateSkillIcon(sprite, btn.position, btn.scale);
                    }

                    if (btnUnlock.visible)
                    {
                        UpdateUnlockButton(btnUnlock, btn.position, btn.scale);
                    }

                    // Fully opaque once the recurring event has been seen, otherwise alpha 0.
                    btn.alpha = AppInstance.EventManager.IsRecurringEventSeen(AppInstance.PlayerSave, true)
                                    ? 1
                                    : 0;

                    // The wild-expansion star keeps its position as a global position, and its
                    // scale is multiplied by the button's on each axis. Example: star (1,1,1) on a
                    // button of (0.5,0.5,1) gives (0.5,0.5,1).
                    if (btn is StartWildExpansionEventButton)
                    {
                        Sprite star = (Sprite) btn.getChildByName("icon_sprite");

                        Vector3 iconPosition = star.position.Copy();

                        star.SetGlobalPosition(iconPosition);
                        Vector3 iconScale = star.scale.Copy();

                        iconScale.x *= btn.scale.x;
                        iconScale.y *= btn.scale.y;
                        iconScale.z *= btn.scale.z;

                        star.SetGlobalScale(iconScale);
                    }
                }
            }

            btnUnlock.htmlTextField.htmlText = new UniformString().CBT_UNLOCK_CHARACTER;

            // Appended after all inserted tweens, so tabbing is switched back on only once they
            // have run.
            sequence.Append(0, () =>
            {
                for (int i = 0; i < BtnContainer.numChildren; i++)
                {
                    UIButton btn = (UIButton) BtnContainer.getChildAt(i);
                    btn.tabEnabled = true;
                }
            });
            sequence.Play();
        }

        /// <summary>
        /// The shared y is the negated y of the close button's origin in gameContent space, minus
        /// (half the level label height + topbar life height − pause button original y) / 2.5.
        /// Example: mapped y −300, level height 80, topbar 60, pause y 20 gives 300 − (40 + 60 −
        /// 20) / 2.5 = 268.
        /// </summary>
        private void UpdateLevelFailedBrokenEventHeartAnimationPositionY()
        {
            float topY = -AppInstance.Instance.gameContent.globalToLocal(btnClose.globalToLocal(new Vector3(0, 0, 0))).y -
                         (level.height / 2 + topbarLife.height - PauseButton.originalPosition.y) / 2.5f;
            levelFailedBrokenHeartAnimation.y = topY;
            levelFailedBrokenEventHeartAnimation.y = topY;
            levelFailedBrokenHeartLevelChallengeAnimation.y = topY;
            tooltip.y = topY;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // Invoked first, so the show sequence and its callbacks are cancelled before the base
            // teardown; OnFocusIn creates a new token for the next show.
            tct?.Invoke();

            base.OnRemovedFromStage(sender, e);
            // Detaches the handlers attached in OnAddedToStage. btnStart's handler is removed by
            // BtnPlay_TouchTap or Close instead.
            btnInfo?.RemoveEventListener<TouchEventArgs>(TouchEvent.TOUCH_TAP, BtnInfo_TouchTap);
            btnDegradingWinStreak.TouchTap -= BtnDegradingWinStreak_TouchTap;
            btnWinStreak.TouchTap -= BtnWinStreak_TouchTap;
            characterSelector?.Dispose();
        }

        /// <summary>
        /// Measures the vertical extent of the visible content that belongs to this screen and
        /// shifts the template panel, title, centre, close and ad buttons by one offset. The offset
        /// places the content within the first size limit. It then stores show, hide and start-ad
        /// positions at one half, two thirds and the full screen height for the three template
        /// parts.
        /// </summary>
        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);

            float minY = float.PositiveInfinity;
            // maxY starts at 0, so the measured bottom never goes below zero.
            float maxY = 0;

            ApplyToAll(obj =>
                       {
                           // Template backdrops, the used-ad marker, the back button and the heart
                           // animations do not count. A child counts if it is visible or has alpha
                           // above zero, and its parent must belong to this screen.
                           if (obj != bg.TemplatePanel.btnAdUsed &&
                               obj != bg.TemplatePanel.backButton &&
                               obj != bg.TemplatePanel.backdrop &&
                               obj != bg.TemplatePanel.bgdrop &&
                               obj != levelFailedBrokenHeartAnimation &&
                               obj != levelFailedBrokenEventHeartAnimation &&
                               obj != levelFailedBrokenHeartLevelChallengeAnimation &&
                               obj.parent != null &&
                               obj.parent.playerInterface == this &&
                               (obj.visible || obj.Alpha > 0))
                           {
                               // Both corners are mapped into gameContent space, so the extents
                               // share one coordinate system.
                               GameObject localTopLeft = gameContent.globalToLocal(obj.ToGlobal(new Vector3()));
                               GameObject localBottomRight =
                                   gameContent.globalToLocal(
                                       obj.ToGlobal(new Vector3(obj.width, obj.height)));

                               if (localTopLeft.y < minY)
                               {
                                   minY = localTopLeft.y;
                               }

                               if (localBottomRight.y > maxY)
                               {
                                   maxY = localBottomRight.y;
                               }
                           }
                       });

            float contentHeight = maxY - minY;

            IRequestedScreenSize[] limits = ScreenUtils.GetSizeLimits();

            Vector3 topPoint = new Vector3(0, 0, 0);

            // Example: height 1000, minY 100 and ScreenHeight 1900 give pixelSize 1000 / 2000 =
            // 0.5.
            float pixelSize = height / (minY + limits[0].ScreenHeight);

            // Continuing the example, with contentHeight 1300 the result is −100 + (1900 − 1300) ×
            // 0.5 / 1.5 = 100.
            topPoint.y = -minY + (limits[0].ScreenHeight - contentHeight) * pixelSize / 1.5f;

            // Subtracting the mapped origin leaves only the vertical translation between the two
            // spaces.
            Vector3 offsetY = AppInstance.Instance.gameContent.globalToLocal(new Vector3(0, topPoint.y, 0)) -
                              AppInstance.Instance.gameContent.globalToLocal(new Vector3(0, 0, 0));

            foreach (GameObject obj in new GameObject[]
                     {
                         bg.TemplatePanel,
                         bg.TemplateTitle,
                         bg.TemplateCenter,
                         btnClose,
                         btnAd
                     })
            {
                obj.y += offsetY.y;
            }

            float screenHeight = height;

            // Screen-space heights mapped into gameContent space: half for shown, two thirds for
            // hidden, the bottom edge for the ad start position.
            float showY = AppInstance.Instance.gameContent.globalToLocal(new Vector3(0, screenHeight / 2, 0)).y;
            float hideY = AppInstance.Instance.gameContent.globalToLocal(new Vector3(0, screenHeight * (2f / 3f), 0)).y;
            float rimposY = AppInstance.Instance.gameContent.globalToLocal(new Vector3(0, screenHeight, 0)).y;


            bg.TemplateCenter.hidePositionY = hideY;
            bg.TemplateCenter.showPositionY = showY;
            bg.TemplateCenter.startAdPositionY = rimposY;

            bg.TemplateTitle.hidePositionY = hideY;
            bg.TemplateTitle.showPositionY = showY;
            bg.TemplateTitle.startAdPositionY = rimposY;

            bg.TemplatePanel.hidePositionY = hideY;
            bg.TemplatePanel.showPositionY = showY;
            bg.TemplatePanel.startAdPositionY = rimposY;
        }

        /// <summary>
        /// Adds the retry, reminder and tile requirements to levelInfo first, then stacks panels
        /// inside requirementsContainer starting at y 235. Objective panels are 108 high with a 10
        /// gap, the score pane advances 118, and each caption advances 119 plus
        /// kRequirementsHeight. Wild-expansion levels can add a scaled copy after each caption.
        /// </summary>
        private void SetRequirements()
        {
            int requirementsPos = 235;

            if (retrying)
            {
                levelInfo.TryAddRequirement(kRequirements.AddRetryRequirement());
            }

            if (boosterReminderEventArgs != null)
            {
                levelInfo.TryAddRequirement(kRequirements.AddReminderRequirement(boosterReminderEventArgs.Plural,
                    boosterReminderEventArgs.Booster));
            }

            // True unless a convergence manager exists and reports that it uses multipliers; with
            // no manager, null falls back to false and negates to true.
            bool useMultiplier = !(AppInstance.ConvergenceManager?.UseMultipliers() ?? false);

            levelInfo.TryAddRequirement(kRequirements.AddTwoTileIconRequirement());
            levelInfo.TryAddRequirement(kRequirements.AddFiveTileIconRequirement(useMultiplier));


            // Built after the additions above, so the captions include the retry, reminder and
            // tile requirements.
            kRequirements requirements = new kRequirements(levelInfo.Requirements);

            int kRequirementsHeight;

            // The check runs before this method adds any panel, so it compares the container's
            // height as it is at this point.
            if(requirementsContainer.height >= bgRequirements.height)
                AppInstance.RectangleMaskManager.AddMaskRectangle(requirementsContainer, () => characterAreaMask);

            // Each objective gets one counter panel. Example: two objectives sit at y 235 and 353,
            // and the next panel starts at 471.
            if (levelInfo.Objectives != null && levelInfo.Objectives.Length > 0)
            {
                for (int i = 0; i < levelInfo.Objectives.Length; i++)
                {
                    UIMenu objectivePane = new UIMenu(MovieClipNames.COUNTER_PANEL);

                    ObjectiveTexts.SetUpText(objectivePane, levelInfo.ObjectiveTypes[i],
                        levelInfo.Objectives[i].Amount);
                    objectivePane.height = 108;
                    objectivePane.y = requirementsPos;
                    // Negative half width centres each panel on the container's x origin.
                    objectivePane.x = -objectivePane.width / 2;

                    requirementsPos += 108 + 10;

                    addChild(objectivePane);
                    objectivePane.playerInterface = this;
                    objectivePane.interactiveName = "";
                    objectivePane.tabEnabled = false;
                    requirementsContainer.addChild(objectivePane);
                }

                // The score pane sits inside the objectives branch, so a target score appears only
                // when the level also has objectives.
                if (levelInfo.TargetScore > 0)
                {
                    UIMenu scorePane =
                        new UIMenu(MovieClipNames.COUNTER_PANEL);
                    ObjectiveTexts.SetUpText(scorePane, ObjectiveType.ObjReachScore,
                        levelInfo.TargetScore);

                    scorePane.height = 108;
                    scorePane.y = requirementsPos;
                    scorePane.x = -scorePane.width / 2;

                    requirementsPos += 118;

                    addChild(scorePane);
                    scorePane.playerInterface = this;
                    scorePane.interactiveName = "";
                    scorePane.tabEnabled = false;
                    requirementsContainer.addChild(scorePane);
                }

                textGoals.visible = true;

                // Extra spacing per caption: 0 below objective panels, 95 otherwise. Without
                // objectives the captions sit 214 apart: 235, 449, and so on.
                kRequirementsHeight = 0;
            }
            else
            {
                textGoals.visible = false;
                kRequirementsHeight = 95;
            }

            if (requirements == null)
            {
                return;
            }

            // Any caption makes the goals label visible, even when the level has no objectives.
            textGoals.visible = true;

            foreach (CaptionLetter letter in requirements.Letters)
            {
                MovieClip instance = AppInstance.UILibrary.getDisplayObject<MovieClip>(letter.library);

                CaptionResource.SetRequirementText(letter, instance);
                instance.height = 110;
                instance.y = requirementsPos;
                instance.x = -instance.width / 2;

                requirementsPos += 119 + kRequirementsHeight;

                addChild(instance);
                instance.playerInterface = this;
                instance.interactiveName = "";
                instance.tabEnabled = false;

                requirementsContainer.addChild(instance);

                // Captions that carry an ad-free caption are also recorded in adFreeCaptionsList.
                if (letter.adFreeCaption != null)
                {
                    adFreeCaptionsList.Add(instance);
                }

                // Only wild-expansion levels get the second, scaled caption.
                if (levelInfo.EventType != LevelInfo.LevelEventType.WildExpansion)
                {
                    continue;
                }

                MovieClip scaledInstance = AppInstance.UILibrary.getDisplayObject<MovieClip>(letter.library);

                // Writes "<val> X" to text2 and replaces text1 with its parsed number times val.
                // Example: text1 "30" with 1.5 becomes "45".
                void ChangeScore(float val)
                {
                    ((Textfield) scaledInstance["text2"]).text = $"{val} X";
                    ((Textfield) scaledInstance["text1"]).text =
                        (float.Parse(((Textfield) scaledInstance["text1"]).text) * val).ToString();
                }

                // Event package 2 doubles and package 3 triples; any other value scales by 1.5.
                switch (levelInfo.EventPackage)
                {
                    case 2:
                        ChangeScore(2);

                        break;

                    case 3:
                        ChangeScore(3);

                        break;

                    default:
                        ChangeScore(1.5f);
                        break;
                }

                // The scaled copy is dropped when its value text contains a 0 digit anywhere, such
                // as "60" or "105".
                if (((Textfield) scaledInstance["text1"]).text.Contains("0"))
                {
                    continue;
                }

                scaledInstance.height = 110;
                scaledInstance.y = requirementsPos;
                scaledInstance.x = -scaledInstance.width / 2;

                requirementsPos += 119 + kRequirementsHeight;
                addChild(scaledInstance);
                scaledInstance.playerInterface = this;
                scaledInstance.interactiveName = "";
                scaledInstance.tabEnabled = false;
                requirementsContainer.addChild(scaledInstance);
            }
        }

        /// <summary>
        /// Places the slots at y 0 while a random booster offer remains and at 30 once all are
        /// used. It sets labels from the saved counts, blocks child input, hides click movies and
        /// every BoosterSlot ad icon in BtnContainer, then refreshes the slots.
        /// </summary>
        private void InitBoosterSlots()
        {
            bool showRandomBoosterOffer = !AppInstance.RandomBoosterProvider.AllBoostersHaveBeenUsed;

            float slotY = showRandomBoosterOffer ? 0 : 30;

            boosterBomb.y = slotY;
            boosterBomb.Label = PlayerSave.Instance.Bombs.ToString();
            boosterBomb.MouseChildren = false;
            boosterBomb.iconClickMovie.visible = false;

            boosterRocket.y = slotY;
            boosterRocket.Label = PlayerSave.Instance.Rockets.ToString();
            boosterRocket.MouseChildren = false;
            boosterRocket.iconClickMovie.visible = false;

            boosterDiscoBall.y = slotY;
            boosterDiscoBall.Label = PlayerSave.Instance.Discoballs.ToString();
            boosterDiscoBall.MouseChildren = false;
            boosterDiscoBall.iconClickMovie.visible = false;

            foreach (DisplayObject child in BtnContainer.children)
            {
                if (child is BoosterSlot booster)
                {
                    booster.advertisingIcon.visible = false;
                }
            }

            RefreshBoosterSlots();

            UpdateBtnAdVisibility();
        }

        /// <summary>
        /// Public so other views can resync the slots. It repeats the 0 or 30 y rule, and when
        /// every random booster is used it hides ad icons and particles and resets icons to frame
        /// 1.
        /// </summary>
        public void RefreshBoosterSlots()
        {
            bool showRandomBoosterOffer = !AppInstance.RandomBoosterProvider.AllBoostersHaveBeenUsed;
            float slotY = showRandomBoosterOffer ? 0 : 30;

            boosterBomb.y = slotY;
            boosterRocket.y = slotY;
            boosterDiscoBall.y = slotY;

            if (AppInstance.RandomBoosterProvider.AllBoostersHaveBeenUsed)
            {
                boosterBomb.advertisingIcon.visible =
                boosterRocket.advertisingIcon.visible =
                boosterDiscoBall.advertisingIcon.visible = false;

                boosterBomb.icon.gotoAndStop(1);
                boosterRocket.icon.gotoAndStop(1);
                boosterDiscoBall.icon.gotoAndStop(1);

                boosterBomb.particleWhich.visible = false;
                boosterRocket.particleWhich.visible = false;
                boosterDiscoBall.particleWhich.visible = false;
            }

            UpdateBtnAdVisibility();
        }

        /// <summary>
        /// Updates one slot's label from GameStats. The slot is marked used when its start-match
        /// button reads "USED", or when that button and the slot's ad icon are both hidden. Other
        /// booster types leave both references null and change nothing.
        /// </summary>
        public void Toggle(BoosterType boosterType)
        {
            BoosterSlot boosterSlot = null;
            UIButton booster = null;
            bool isUsed = false;

            switch (boosterType)
            {
                case BoosterType.BombStriped:

                    boosterSlot = boosterBomb;
                    booster = StartButton.btnStartMatch.useBombBtn;

                    // && binds tighter than ||, so this reads as "USED" OR (button hidden AND ad
                    // icon hidden).
                    if (booster.htmlTextField.htmlText == "USED" ||
                        !booster.visible && !boosterSlot.advertisingIcon.visible)
                    {
                        isUsed = true;
                    }

                    break;

                case BoosterType.RocketHorizontal:

                    boosterSlot = boosterRocket;
                    booster = StartButton.btnStartMatch.useRocketBtn;

                    if (booster.htmlTextField.htmlText == "USED" ||
                        !booster.visible && !boosterSlot.advertisingIcon.visible)
                    {
                        isUsed = true;
                    }

                    break;

                case BoosterType.DiscoBall:
                    boosterSlot = boosterDiscoBall;
                    booster = StartButton.btnStartMatch.useDiscoballBtn;

                    if (booster.htmlTextField.htmlText == "USED" ||
                        !booster.visible && !boosterSlot.advertisingIcon.visible)
                    {
                        isUsed = true;
                    }

                    break;
            }

            if (booster != null && boosterSlot != null)
            {
                boosterSlot.Label = GameStats.Instance.GetBooster(boosterType).ToString();

                if (isUsed)
                {
                    // Writing "USED" back makes the next Toggle for this type take the used path
                    // again.
                    booster.htmlTextField.htmlText = "USED";

                    boosterSlot.particleWhich.visible = false;
                    boosterSlot.gotoAndStop(10);
                    boosterSlot.icon.gotoAndStop(1);
                    boosterSlot.currency.visible = false;
                    boosterSlot.advertisingIcon.visible = false;

                    UpdateBtnAdVisibility();
                }
            }
        }

        /// <summary>
        /// Ignored while the ad button's tap is disabled. Otherwise touch input is turned off here
        /// and turned back on at the end of RandomBoosterSequence.
        /// </summary>
        private void BtnAd_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (!btnAd.Button.TapEnabled)
                return;

            AppInstance.Touch.SetInputEnabled(false);

            RandomBoosterSequence(true);
        }

        /// <summary>
        /// Plays the ad video when the placement is available, or the custom video otherwise, then
        /// requests three random-booster rewards. It fills packages with 1, updates the labels of
        /// the boosters received and plays the outro when mayWatchVideo is true. Last, it restores
        /// tabbing, updates the ad and used-marker visibility and re-enables input.
        /// </summary>
        private async void RandomBoosterSequence(bool mayWatchVideo)
        {
            btnAd.Button.tabEnabled = false;

            RandomBoosterVideoSequence videoSequence = new RandomBoosterVideoSequence(btnAd);

            var isAvailable = ManhattanVideoAdProvider.IsAvailable(placement: "LevelIntroRandomBooster",
                levelInfo.LastPlayedTime);

            if (isAvailable)
            {
                await videoSequence.ShowRandomBoosterVideo(null);
            }
            else
            {
                await videoSequence.PlayCustomRandomBoosterVideo();
            }

            Booster boosterBombBooster = null;
            Booster boosterRocketBooster = null;
            Booster boosterDiscoBallBooster = null;

            // Three reward requests. A null result is skipped, and a later reward with the same
            // name replaces the booster stored for it. The names "striped", "horizontal" and
            // "disco" map to bomb, rocket and disco ball.
            for (int i = 0; i < 3; i++)
            {
                RewardResult reward = await AppInstance.RewardSystem.GiveReward(new GetReward
                {
                    LoadoutResult = ProspectType.RandomBooster
                });

                if (reward == null)
                    continue;

                QuantifiedReward quantifiedReward = reward.Rewards.FirstOrDefault() as QuantifiedReward;

                switch (quantifiedReward?.Name)
                {
                    case "striped": boosterBombBooster = reward.Boosters.FirstOrDefault(b => b.Name == quantifiedReward.Name); break;
                    case "horizontal": boosterRocketBooster = reward.Boosters.FirstOrDefault(b => b.Name == quantifiedReward.Name); break;
                    case "disco": boosterDiscoBallBooster = reward.Boosters.FirstOrDefault(b => b.Name == quantifiedReward.Name); break;
                }
            }

            randomBoosterManager.FillPackages(1);

            PlayerSave playerSave = PlayerRef.PlayerSave;

            // Labels are rewritten only for boosters that were granted, reading the saved counts
            // after the rewards.
            if (boosterBombBooster != null)
                boosterBomb.Label = playerSave.Bombs.ToString();

            if (boosterRocketBooster != null)
                boosterRocket.Label = playerSave.Rockets.ToString();

            if (boosterDiscoBallBooster != null)
                boosterDiscoBall.Label = playerSave.Discoballs.ToString();

            if (mayWatchVideo)
                await videoSequence.PlayOutro();

            btnAd.Button.tabEnabled = true;

            btnAd.visible = !randomBoosterManager.AllBoostersHaveBeenUsed;

            bg.TemplatePanel.btnAdUsed.visible = randomBoosterManager.AllBoostersHaveBeenUsed;

            // Once every booster is used the ad button is hidden again and the slots are
            // refreshed.
            if (randomBoosterManager.AllBoostersHaveBeenUsed)
            {
                btnAd.visible = false;
                RefreshBoosterSlots();
            }

            AppInstance.Touch.SetInputEnabled(true);
        }

        /// <summary>
        /// Ignored while close is disabled. It uses the level info of the highest level seen, which
        /// shadows the field, to find the event start button to tween out. If BtnContainer has no
        /// such button but holds btnStartEvent, that one is hidden instead, and then Close runs.
        /// </summary>
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (!btnClose.Button.TapEnabled)
                return;

            UIButton btn = null;
            LevelInfo levelInfo = AppInstance.LevelManager.GetLevelInfo(PlayerSave.MaxLevelSeen);

            if (levelInfo.EventType == LevelInfo.LevelEventType.Recurring)
            {
                // btn ?? keeps the first of the three names that BtnContainer holds.
                new[] {StartEventButton.kName, StartEventButton.kFlashName, StartEventButton.kHappyName}
                   .ToList()
                   .ForEach(b => { btn = btn ?? BtnContainer.getChildByName<UIButton>(b); });
            }

            if (levelInfo.EventType == LevelInfo.LevelEventType.WildExpansion)
            {
                btn = BtnContainer.getChildByName<UIButton>(StartWildExpansionEventButton.kName);
            }

            btn?.BeginTweenHide().Play();

            if (!BtnContainer.contains(btn) && BtnContainer.contains(btnStartEvent))
            {
                btnStartEvent.BeginTweenHide().Play();
            }

            Close();
        }

        /// <summary>
        /// Ignored unless the button is tappable; the cheat detector flags the info view before the
        /// requirements info is shown.
        /// </summary>
        private void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (!btnInfo.Tappable)
                return;

            GetCheatDetector().FlagInfoCheat();
            CaptionsHelper.ShowRequirementsInfo();
        }


        /// <summary>
        /// Removing the handler after starting the hide keeps a second tap from pushing a second
        /// StartMatch.
        /// </summary>
        private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (!btnStart.TapEnabled)
                return;

            StartHideAnimation();

            btnStart.TouchTap -= BtnPlay_TouchTap;
        }

        /// <summary>
        /// Turns off input and hides the start button. When that hide tween completes, StartMatch
        /// is pushed with the player's selected character and skillIconRoot. The background
        /// sequence first disables tabbing on every BtnContainer button and then plays the hide
        /// tween.
        /// </summary>
        private void StartHideAnimation()
        {
            AppInstance.Touch.SetInputEnabled(false);

            TweenProperties hideTween = btnStart.BeginTweenHide();

            hideTween.Complete(
                a =>
                {
                    PushView(
                        new StartMatch(
                            characterManager.CharacterLibrary.GetSelectedCharacter(characterManager.Characters,
                                PlayerRef.PlayerSave),
                            skillIconRoot));
                });

            TweenSequence sequenceBackground =
                Tween.SequenceInitialize();

            sequenceBackground.Append(0, () =>
            {
                for (int i = 0; i < BtnContainer.numChildren; i++)
                {
                    var btn = (UIButton) BtnContainer.getChildAt(i);
                    btn.tabEnabled = false;
                }
            });

            sequenceBackground.Insert(0, hideTween);
            sequenceBackground.Play();
        }

        /// <summary>
        /// When the ad button's animation stopped on frame 116 it is returned to frame 1.
        /// </summary>
        private void TryStartAdAnim(ButtonLevelIntroAd btnAd)
        {
            if (btnAd.gotoPlayer.currentFrame == 116)
            {
                btnAd.gotoPlayer.gotoAndStop(1);
            }
        }

        /// <summary>
        /// Same reset as TryStartAdAnim, applied to a slot's particle clip.
        /// </summary>
        private void TryStartBoosterAnim(BoosterSlot boosterSlot)
        {
            if (boosterSlot.particleWhich.CurrentFrame == 116)
            {
                boosterSlot.particleWhich.gotoAndStop(1);
            }
        }

        /// <summary>
        /// Runs Update, then creates a new token when there is none or the old one was invoked, so
        /// the show sequence never binds to a cancelled token. A reminder with a usable ad button
        /// starts the random-booster flow before the show animation.
        /// </summary>
        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);

            Update();
            if (tct == null || tct.HasBeenInvoked)
            {
                tct = new TweenCancellationToken();
            }

            if (boosterReminderEventArgs != null && btnAd.visible && btnAd.Button.TapEnabled)
            {
                BtnAd_TouchTap(null, default);
            }

            StartShowAnimation();
        }

        /// <summary>
        /// While the win streak is active, removes the boosters the current streak already holds
        /// from the bomb, rocket, disco order and grants the first one left. Example: a streak
        /// holding only the bomb grants the rocket; a streak holding all three grants nothing. The
        /// player is saved in every active case.
        /// </summary>
        private void UpdateWinStreakBoosters()
        {
            if (AppInstance.WinStreakManager.Active)
            {
                Dictionary<BoosterType, int> mappedBoosters = new Dictionary<BoosterType, int>
                {
                    {BoosterType.BombStriped, 0},
                    {BoosterType.RocketHorizontal, 0},
                    {BoosterType.DiscoBall, 0}
                };

                List<BoosterType> boosterList =
                    new List<BoosterType>
                    {
                        BoosterType.BombStriped,
                        BoosterType.RocketHorizontal,
                        BoosterType.DiscoBall
                    };

                WinStreakManager winStreakManager = AppInstance.WinStreakManager;
                List<BoosterType> boosters = winStreakManager.CurrentWinStreak.Boosters;

                foreach (BoosterType booster in boosters)
                {
                    if (mappedBoosters.ContainsKey(booster))
                    {
                        mappedBoosters[booster] = 1;
                    }
                }

                foreach (BoosterType booster in boosters.Where(booster => mappedBoosters.ContainsKey(booster)))
                {
                    boosterList.Remove(booster);
                }

                // Skips the grant and reports it to GameStats when an active degrading streak
                // already holds this booster; otherwise records it and marks it in mappedBoosters.
                void AddBoosterWinStreak(BoosterType boosterType)
                {
                    DegradingWinStreakManager degradingWinStreakManager =
                        AppInstance.DegradingWinStreakManager;

                    if (degradingWinStreakManager.Active &&
                        degradingWinStreakManager.CurrentWinStreak.Boosters.Contains(
                            boosterType))
                    {
                        GameStats.Instance.OnSkipWinStreakBoostersDegradingBoosterAdded(boosterType, mappedBoosters);
                        return;
                    }

                    GameStats.Instance.AddBoosterWinStreak(boosterType);
                    mappedBoosters[boosterType] = 1;
                }

                if (boosterList.Count > 0)
                {
                    switch (boosterList[0])
                    {
                        case BoosterType.BombStriped:
                            AddBoosterWinStreak(BoosterType.BombStriped);
                            break;

                        case BoosterType.RocketHorizontal:
                            AddBoosterWinStreak(BoosterType.RocketHorizontal);
                            break;

                        case BoosterType.DiscoBall:
                            AddBoosterWinStreak(BoosterType.DiscoBall);
                            break;
                    }
                }

                PlayerSave.Save();
            }
        }

        /// <summary>
        /// Scales each event icon so its texture width times the button's background x scale
        /// reaches 646. Example: width 323 at scale 1 doubles the icon. It then sets the chars
        /// row's y from the first button's icon texture as reference; without that texture, chars
        /// sit 95 above the button.
        /// </summary>
        private void AlignEventButtons()
        {
            if (eventButtons == null || eventButtons.Length == 0)
                return;

            Texture currButtonTexture =
                ((MovieClip) eventButtons.First().getChildByName("eventIconRoot")).currentTexture;

            const int MAX_OFFSET = 10;

            for (int i = 0; i < eventButtons.Length; ++i)
            {
                UIButton btn = (UIButton) eventButtons[i].getChildByName("btn");

                MovieClip eventIconRoot = (MovieClip) eventButtons[i].getChildByName("eventIconRoot");

                if (eventIconRoot.currentTexture != null)
                {
                    float scaleDifference =
                        646 / (eventIconRoot.currentTexture.size.x * btn.bgRoot.scale.x);

                    eventIconRoot.scale.x *= scaleDifference;
                    eventIconRoot.scale.y *= scaleDifference;
                }

                if (currButtonTexture != null)
                {
                    int offsetY = (int) (18 * btn.bgRoot.scale.y);

                    float offsetYWithTexture =
                        (646 - (eventIconRoot.currentTexture.size.y * btn.bgRoot.scale.x))
                        - (currButtonTexture.Height * btn.bgRoot.scale.x);

                    // Clamped to ±10. The +40 case is clamped again, so it can only push the
                    // offset up to 10. Example: −5 + 40 = 35, clamped to 10.
                    offsetYWithTexture = Mathf.Clamp(offsetYWithTexture, -MAX_OFFSET, MAX_OFFSET);

                    if (currButtonTexture.Height * btn.bgRoot.scale.x > 646
                        || eventIconRoot.currentTexture.size.y < currButtonTexture.Height)
                    {
                        offsetYWithTexture += 40;

                        offsetYWithTexture = Mathf.Clamp(offsetYWithTexture, -MAX_OFFSET, MAX_OFFSET);
                    }

                    // Button y minus 25 times the background x scale, minus 18 times its y scale
                    // (truncated to int), plus the clamped offset.
                    btn.chars.y = btn.GetY() - (25f * btn.bgRoot.scaleX) - offsetY +
                                  offsetYWithTexture;
                }
                else
                {
                    btn.chars.y = btn.GetY() - 95;
                }
            }
        }

        /// <summary>
        /// Only forwards to the base; tween cancellation happens in OnRemovedFromStage.
        /// </summary>
        public override void OnFocusOut(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusOut(actionArgs);
        }

        /// <summary>
        /// Builds the character selector over the character area and its mask, shows allCharacters
        /// from index 0 and creates the collection controller for the arrow buttons. It then finds
        /// the initial character's index in allCharacters and creates a skill icon and unlock
        /// button for each character. Public, but it depends on allCharacters, itemDataTable and
        /// characterManager being set.
        /// </summary>
        public void InitCharacterDisplay()
        {
            characterSelector = new CharacterSelector();

            characterSelector.Init(characterArea, characterAreaMask);

            // Multicast handlers run in the order they were added, so UpdatePlayer runs before
            // CharacterLoaded on each change.
            characterSelector.CharacterChanged += (sender, args) => { UpdatePlayer(0, false, 0); };
            characterSelector.CharacterChanged += CharacterLoaded;
            characterSelector.CharacterMoved += CharacterMoved;
            characterSelector.CharacterUnloaded += CharacterUnloaded;

            characterSelector.ShowData(allCharacters, 0);

            CollectionController = new CollectionController(btnRight, btnLeft);

            var filter = characterManager.Filter;
            CharacterData initialCharacter;

            // With add-ons, the saved selection is used if the filter shows it, otherwise
            // Characters[0]. Without them, the first shown character is used, or Characters[0]
            // when the filter shows none.
            if (itemDataTable.UsupportsAddOns)
            {
                CharacterData character =
                    characterManager.CharacterLibrary.GetSelectedCharacter(characterManager.Characters,
                        AppInstance.PlayerSave);

                if (character.IsUnlockEvent)
                {
                    // A direct cast: an event manager of another type throws InvalidCastException,
                    // while null stays null and fails the check below.
                    var tle = (TrialLimitedEventManager) AppInstance.EventManager;

                    // Counts as a trial only when the filter hides the character and none of the
                    // listed selection filters is on.
                    bool trial = !filter.ShowCharacter(character.Id) &&
                                 !filter.filterLastSessionSelection &&
                                 !filter.filterDailyFreeFocus &&
                                 !filter.filterFirstContentUnlocks &&
                                 !filter.filterBoosterUnlocks;

                    if (tle != null && trial && !filter.FilterTLECharacters)
                    {
                        tle.SetCharacterSelected();
                    }
                }

                initialCharacter =
                    filter.ShowCharacter(character.Id) ? character : characterManager.Characters[0];
            }
            else
            {
                initialCharacter =
                    characterManager.Characters.FirstOrDefault(c => filter.ShowCharacter(c.Id)) ??
                    characterManager.Characters[0];
            }

            // Stays −1 when the initial character is not in allCharacters, and is passed to the
            // controller that way.
            int initialSelectedIndex = -1;

            for (int i = 0; i < allCharacters.Length; i++)
            {
                if (allCharacters[i].Id == initialCharacter.Id)
                {
                    initialSelectedIndex = i;
                    break;
                }
            }

            CollectionController.Init(characterSelector, allCharacters, initialSelectedIndex);
            CollectionController.OnValueChanged += CollectionValueChanged;

            // Returns for characters whose special currency has no valid clip. Otherwise it adds
            // the currency icon under skillIconRoot and registers it by id, then shows it only for
            // the initial character once the recurring event is seen. When unlockButtonRoot
            // exists, it also moves the icon's "buttonImage" child under that root and registers
            // it as the unlock button.
            void InitBonusIcon(CharacterData character, MovieClip target, Dictionary<int, MovieClip> repo)
            {
                Game.DataTables.CurrencyType currency = character.GetSpecialCurrencyType();

                if (!MovieClipHelper.IsValidCurrencyType(currency))
                {
                    return;
                }

                var skillIcon = MovieClipHelper.GetCurrencyMovieClip(currency);

                skillIconRoot.addChild(skillIcon);

                repo.Add(character.Id, skillIcon);

                bool isUnlocked =
                    AppInstance.EventManager.IsRecurringEventSeen(PlayerSave);

                UpdateSkillIcon(skillIcon, target.position, AppInstance.TargetResolutionContext.Scale);
                skillIcon.visible = isUnlocked && character.Id == initialCharacter.Id;

                if (skillIcon == null || unlockButtonRoot == null)
                {
                    return;
                }

                var unlockButton = (MovieClip) skillIcon.getChildByName("buttonImage");
                unlockButton.interactiveName = "buttonImage";
                // Sets tabEnabled and visible to the same value: shown only before the recurring
                // event is seen, with a TLE or event unlock filter on and the feature enabled. The
                // line below then forces tabEnabled back to false.
                unlockButton.tabEnabled =
                    unlockButton.visible =
                        !isUnlocked &&
                        (filter.filterTleCharacterUnlocks || filter.FilterTLECharactersPerPowerUp ||
                         filter.filterEventCharacterUnlocks) &&
                        AppInstance.FeatureManager.IsFeatureEnabled(Features.ShowGetAlbertButton);

                TLEUnlockButtons.Add(character.Id, unlockButton);

                unlockButtonRoot.addChild(unlockButton);

                unlockButton.tabEnabled = false;

                MpvsbMovieClip.InitMovieClipPvsbString(unlockButton, new Point(0, 0), new Point(0, 0),
                    CachedStringIds.MovieClipPvsbResource.UnlockButtonBackground,
                    "new");

                btnUnlock.htmlTextField.htmlText = new UniformString().CBT_UNLOCK_CHARACTER;
                UpdateUnlockButton(unlockButton, target.position, AppInstance.TargetResolutionContext.Scale);
            }

            foreach (CharacterData c in allCharacters)
            {
                // Every icon is placed from btnStartEvent's position at the target resolution
                // scale.
                InitBonusIcon(c, btnStartEvent ?? btnStartEvent, skillIcons);
            }

            CharacterData selectedCharacter =
                characterManager.CharacterLibrary.GetSelectedCharacter(characterManager.Characters,
                    PlayerRef.PlayerSave);

            // The indexer throws KeyNotFoundException if the selected character never got a skill
            // icon.
            if (filter.FilterTLECharacters || filter.FilterTLECharactersPerPowerUp)
            {
                MovieClip skillIcon = skillIcons[selectedCharacter.Id];

                if (skillIcon != null && btnUnlock != null && btnUnlock.visible)
                {
                    UpdateUnlockButton(btnUnlock, btnStartEvent.position, AppInstance.TargetResolutionContext.Scale);
                }
            }
        }

        /// <summary>
        /// Maps the centred carousel index onto allCharacters with a modulo, so 7 with five
        /// characters selects index 2. It updates the tooltip, stores the last character and logs
        /// the selection. It then hides every skill icon and unlock button and shows only the
        /// centred character's icon and, if that character is locked, its unlock button and
        /// btnUnlock.
        /// </summary>
        private void CollectionValueChanged(int centerIndex)
        {
            int characterIndex = centerIndex % allCharacters.Length;
            CharacterData character = allCharacters[characterIndex];
            var filter = characterManager.Filter;

            ShowTooltip(character);

            AppInstance.CharacterManager.CharacterFilter.SetLastCharacter(character.Id,
                filter.filterLastSessionSelection, filter.filterDailyFreeFocus, filter.filterFirstContentUnlocks,
                filter.filterBoosterUnlocks);

            AppInstance.BIHelper.CharacterSelection(characterManager.CharacterFilter.ShowCharacterString(character.Id,
                filter.filterLastSessionSelection, filter.filterDailyFreeFocus, filter.filterFirstContentUnlocks,
                filter.filterBoosterUnlocks));

            foreach (CharacterData characterData in allCharacters)
            {
                if (characterData != null)
                {
                    if (skillIcons.TryGetValue(characterData.Id, out MovieClip skillIcon))
                    {
                        skillIcon.visible = false;
                    }

                    if (TLEUnlockButtons.TryGetValue(characterData.Id, out MovieClip unlockButton))
                    {
                        unlockButton.visible = btnUnlock.visible = false;
                    }
                }
            }

            if ((filter.filterTleCharacterUnlocks ||
                 filter.FilterTLECharactersPerPowerUp ||
                 filter.filterEventCharacterUnlocks) &&
                skillIcons.TryGetValue(character.Id, out MovieClip selectedSkillIcon))
            {
                selectedSkillIcon.visible = true;

                if (TLEUnlockButtons.TryGetValue(character.Id, out MovieClip selectedUnlockButton) &&
                    character.IsLocked(PlayerRef) &&
                    AppInstance.FeatureManager.IsFeatureEnabled(Features.ShowGetAlbertButton))
                {
                    // While the selector is unloading, the button is made visible without being
                    // moved.
                    if (!characterSelector.IsUnloading)
                    {
                        UpdateUnlockButton(selectedUnlockButton, btnStartEvent.position,
                            AppInstance.TargetResolutionContext.Scale);
                    }

                    selectedUnlockButton.visible = btnUnlock.visible = true;
                }
            }

            // Forces the first event button to update its children before AlignEventButtons reads
            // their textures.
            eventButtons?.FirstOrDefault()?.ForceUpdateChildren();

            AlignEventButtons();
        }

        /// <summary>
        /// Clones the character asset onto the target and sets the target's colour transform to 240
        /// in its last three components. The clone's transform then tweens to 255 − 240 = 15. On
        /// completion the clone is removed and the target is set to 255. If the target is detached
        /// or no tween was created, the clone is removed at once.
        /// </summary>
        private void CharacterLoaded(object sender, CharacterSelector.CharacterChangedEventArgs args)
        {
            const int tintAmountBottom = 240;

            int colorMultiplierBottom = 255 - tintAmountBottom;
            MovieClip charactersObject =
                (MovieClip) args.Asset.clone();

            charactersObject.visible = false;
            args.Target.addChild(charactersObject);
            args.Target.colorTransform = new ColorTransform(
                1,
                1,
                1,
                1,
                tintAmountBottom,
                tintAmountBottom,
                tintAmountBottom);

            // Removes the clone only while it still has a parent, then clears the local so a
            // second call does nothing.
            void CleanUp()
            {
                if (charactersObject.Parent != null)
                {
                    charactersObject?.RemoveFromParent();
                    charactersObject = null;
                }
            }

            if (args.Target == null || args.Target.parent == null)
            {
                CleanUp();
                return;
            }


            args.Target.addChild(charactersObject);

            charactersObject.visible = true;
            TweenProperties tweenASprite = charactersObject.BeginTweenColorTransform(new ColorTransform(
                1,
                1,
                1,
                1,
                colorMultiplierBottom,
                colorMultiplierBottom,
                colorMultiplierBottom));

            if (!tweenASprite.HasTween)
            {
                CleanUp();
                return;
            }

            tweenASprite.Complete(obj =>
            {
                CleanUp();

                args.Target.colorTransform = new ColorTransform(
                    1,
                    1,
                    1,
                    1,
                    255,
                    255,
                    255);
            });
        }

        private void CharacterUnloaded(object sender, CharacterSelector.CharacterUnloadedEventArgs args)
        {
            args.Asset.remove();
        }

        /// <summary>
        /// Keeps a character's skill icon and unlock button on its carousel slot as it moves, using
        /// the asset's scale; btnUnlock follows btnStartEvent's position.
        /// </summary>
        private void CharacterMoved(CharacterSelector.CharacterChangedEventArgs args)
        {
            if (skillIcons.TryGetValue(args.Data.Id, out MovieClip skillIcon))
            {
                UpdateSkillIcon(skillIcon, args.Target.position, args.Asset.scale);
            }

            if (!TLEUnlockButtons.TryGetValue(args.Data.Id, out MovieClip unlockButton))
            {
                return;
            }

            UpdateUnlockButton(unlockButton, args.Target.position, args.Asset.scale);
            UpdateUnlockButton(btnUnlock, btnStartEvent.position, args.Asset.scale);
        }

        /// <summary>
        /// Raises the point by the icon's width, then takes the screen x difference between it and
        /// a point one unit higher as distance. Each child is sized from that distance and its
        /// height is snapped to a .5 value. Example: 12.3 rounds to 12 and becomes 12.5; 11.8
        /// rounds to 12, is below it, and becomes 11.5.
        /// </summary>
        private void UpdateSkillIcon(MovieClip skillIcon, Vector3 worldPosition, Vector3 worldScale)
        {
            worldPosition = new Vector3(worldPosition.x, worldPosition.y + skillIcon.width, 0);


            float distance =
                AppInstance.Camera3D.worldToScreenPoint(worldPosition).x -
                AppInstance.Camera3D.worldToScreenPoint(
                    new Vector3(worldPosition.x, worldPosition.y + 1, worldPosition.z)).x;

            for (int i = 0; i < skillIcon.numChildren; i++)
            {
                var icon = ((MovieClip) skillIcon.getChildAt(i));
                var iconWorldPosition =
                    AppInstance.Camera3D.screenToWorldPoint(new Vector3(worldPosition.x + distance * icon.x,
                        worldPosition.y - 1.0f * distance));
                iconWorldPosition.x -= 1.9f * distance;
                iconWorldPosition.y -= 1.8f * distance;
                icon.width = iconWorldPosition.x - worldPosition.x;
                icon.height = iconWorldPosition.y - worldPosition.y;

                float newPosition = (float) System.Math.Round(icon.height, MidpointRounding.ToEven);

                if (icon.height - newPosition < 0)
                {
                    icon.height = newPosition - 0.5f;
                }
                else
                {
                    icon.height = newPosition + 0.5f;
                }

                icon.setGlobalScale(worldScale);
            }
        }

        /// <summary>
        /// The parameter shadows the btnUnlock field; callers pass either a per-character button or
        /// the field itself. Children named icon, point or particle keep their size. Every other
        /// child gets height distance × 70/270 and a new y. Example: posY 10, old height 20,
        /// distance 270 gives height 70 and y = 10 − 20 − (10 + 70 − 20) / 2 = −40.
        /// </summary>
        private void UpdateUnlockButton(MovieClip btnUnlock, Vector3 worldPosition, Vector3 worldScale)
        {
            worldPosition = new Vector3(worldPosition.x, worldPosition.y + btnUnlock.width, 0);


            var state =
                AppInstance.Camera3D.worldToScreenPoint(worldPosition);

            float distance =
                state.x -
                AppInstance.Camera3D.worldToScreenPoint(
                    new Vector3(worldPosition.x, worldPosition.y + 1, worldPosition.z)).x;

            for (int i = 0; i < btnUnlock.numChildren; i++)
            {
                DisplayObject child = btnUnlock.getChildAt(i);

                if (child.interactiveName != null && (child.interactiveName.Equals("icon") ||
                                                      child.interactiveName.Equals("point") ||
                                                      child.interactiveName.Equals("particle")))
                {
                    continue;
                }

                float height = child.height;
                float posY = child.y;
                child.height = distance * (70f / 270f);
                child.y = posY - height - (posY + child.height - height) / 2;

                child.setGlobalScale(worldScale);
            }

            // Text fields inside the button autoscale and centre after the resize.
            foreach (var text in FlashUtils.GetAllTextFieldInside(btnUnlock))
            {
                text.AutoScale = true;
                text.autoSize = TextFieldAutoSize.CENTER;
            }
        }

        /// <summary>
        /// Taps are ignored while the carousel is still moving or the button's tap is disabled.
        /// </summary>
        private void BtnRight_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (CollectionController.IsMoving)
            {
                return;
            }

            if (!btnRight.TapEnabled)
                return;

            ShowNextCharacter();
        }

        private void BtnLeft_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (CollectionController.IsMoving)
            {
                return;
            }

            if (!btnLeft.TapEnabled)
                return;

            ShowPreviousCharacter();
        }

        private void HideEventDoubleScoreIcon()
        {
        }

        /// <summary>
        /// Turns off input, logs the level info and creates hide tweens for the play and event
        /// buttons on the start-match button. It disables tabbing and hides close, then tweens the
        /// requirements container's colour for 0.2. When that tween completes, it runs
        /// StartHideAnimation and removes the start button's tap handler.
        /// </summary>
        private void Close()
        {
            AppInstance.Touch.SetInputEnabled(false);

            BIHelper.LevelInfo(PlayerSave.MaxLevelSeen,
                AppInstance.LevelManager.GetCurrentLevel().ToString());

            new[] {StartButton.kBtnPlayName, StartEventButton.kName}
               .ToList()
               .ForEach(b => { StartButton.btnStartMatch?.getChildByName<UIButton>(b)?.BeginTweenHide(); });

            TweenSequence sequenceBackground =
                Tween.SequenceInitialize();


            sequenceBackground.Append(0, () =>
            {
                for (int i = 0; i < BtnContainer.numChildren; i++)
                {
                    var btn = (UIButton) BtnContainer.getChildAt(i);
                    btn.tabEnabled = false;
                }
            });


            sequenceBackground.Insert(0, btnClose.BeginTweenHide());
            sequenceBackground.Play();

            TweenSequence tween =
                BtnContainer.getChildByName<MovieClip>(kRequirementsContainerName).BeginTweenColor(new HexColor(1, 1, 0, 1),
                    new HexColor(), 0.2f);


            tween.OnComplete(() =>
            {
                StartHideAnimation();

                btnStart.TouchTap -= BtnPlay_TouchTap;
            }).Play();
        }
    }
}
