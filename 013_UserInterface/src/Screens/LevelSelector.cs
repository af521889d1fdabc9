/*
 * Shows the levels of one LevelType and starts the chosen one. OnAddedToStage filters
 * LevelManager's levels by LevelSelectoryType into levels, wires the back and random buttons and
 * re-enables touches, and OnRemovedFromStage unwires the buttons. A level tap marks that level
 * active, disables touches, plays a type-specific transition and labels it from the same levels
 * entry. When the transition reports done, the screen closes, a loading screen covers the level
 * change and InitialLevelState is entered. LevelSelectoryType must be set before the screen
 * reaches the stage, because both the filter and the title key read it there.
 */
using Game.DataTables;
using Game.Levels;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Utils;
using Ixtarex.Engine;

namespace UserInterface.Screens
{
    // A screen to let the user select the level they want to play
    [Ixtarex.Aspects.FastAccess]
    public class LevelSelector : UIMenu, IFastAccess
    {
        /// <summary>
        /// Settable from outside but only readable here. It is read when the screen is added to the
        /// stage and when a level is tapped, so changing it later does not refilter levels until
        /// the next add.
        /// </summary>
        public LevelType LevelSelectoryType { private get; set; }
        public ButtonBack btnBack;
        public TextLevelSelector tfLevel;

        /// <summary>
        /// Fetched from Services on each add to the stage. LevelButton_TouchTap calls into it, so
        /// level taps only work after OnAddedToStage has run.
        /// </summary>
        private LevelManager levelManager = null;
        // The levels of the selected level type
        private IReadOnlyList<LevelData> levels = null;

        public LevelSelector() : base()
        {
            FocusIn += LevelSelector_FocusIn;
        }

        private void LevelSelector_FocusIn(object sender, EventArgs e)
        {
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            levelManager = Services.Get<LevelManager>();
            // Refiltered on every add, so levels follows the current LevelSelectoryType.
            // LevelButton_TouchTap uses the tapped index to read this filtered list.
            levels = levelManager.Levels.FindAll(level => level.Type == LevelSelectoryType);

            // Subscribed on every add to stage, and unsubscribed in OnRemovedFromStage.
            btnBack.TouchTap += BtnBack_TouchTap;

            // Reactivates the VSS touches on this screen
            TouchManager.Instance.isDisabled = false;

            tfLevel.btRandom.TouchTap += TfLevel_TouchTap;

            DispatchEvent(new EventLevelSelectCompleted());

            // set name
            var levelName = RegionDataManager.Instance.GetString("lvl_sel_lvl" + ((int)LevelSelectoryType + 1));
            // The key adds one to the enum's integer value, so a LevelSelectoryType whose value is
            // 0 reads "lvl_sel_lvl1" and one whose value is 2 reads "lvl_sel_lvl3".
            tfLevel.textRandLevelName.text = levelName;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            // Pairs with the subscriptions in OnAddedToStage, so repeated adds do not stack
            // handlers that would fire twice.
            btnBack.TouchTap -= BtnBack_TouchTap;
            tfLevel.btRandom.TouchTap -= TfLevel_TouchTap;
        }

        private void Tf_TextChanged(object sender, EventArgs args)
        {
        }


        /// <summary>
        /// Picks a random level, animates the title change and, after 1.2 seconds, focuses the
        /// matching LevelSelect1_level item. It does not start a level itself.
        /// </summary>
        private void TfLevel_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Random.Next excludes its upper bound, so level is 1, 2, 3 or 4.
            int level = new System.Random().Next(1, 5);

            //Animation during level changes
            var animation = EntityDefOf.TransitionLevelRandom.CreateView() as PlayerView;
            // Detached before the AddChild call below, which parents the view under this screen.
            animation.DetachFromParent();

            // The text key matches the pick. For level 3 the name comes from "lvl_sel_lvl3",
            // and the item focused below is "LevelSelect1_level3".
            tfLevel.textRandLevelName.text = RegionDataManager.Instance.GetString("lvl_sel_lvl" + level);

            //Play animation again
            animation.PlayAnimation("TransitionTextSelectLevel", false, () =>
            {
                // Raises the done event on the view itself once the non-looping play ends.
                animation.DispatchEvent(new EventPlayAnimationDone());
            });

            this.AddChild(animation);
            // The item is looked up now, but it is given focus only after the 1.2 second delay,
            // while the transition plays.
            var selectLevel = this.FindChildRecursively<UIMenuItem>(item => item.name == "LevelSelect1_level" + level);
            Services.Delay(1.2f, () => {
                selectLevel.OnFocusIn(null);
            });
        }
        private void Stage_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
        }

        private void JumpButton_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Reads the entry of the filtered levels list at the index carried in the tap's Extra
            // value.
            var level = this.levels[(int)touchEvent.DispatcherInfo.Extra];
        }

        private void BtnBack_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Only closes the screen; no level is activated.
            DispatchEvent(new EventClosed());
        }



        private void LevelButton_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            var index = touchEvent.DispatcherInfo.Extra;
            // Nothing happens unless Extra holds an int and LevelManager accepts it as the active
            // level. The is check runs first, so the cast that follows cannot fail.
            if (index is int && levelManager.SetActiveLevel((int)index))
            {
                // Deactivates the VSS touches on this screen
                TouchManager.Instance.isDisabled = true;

                // Both views are created up front. animation carries the Twin, Better and
                // Challenge clips and the done event, and singleLevel carries the Single clip and
                // the stage or level text.
                var animation = EntityDefOf.TransitionLevelSequence.CreateView() as PlayerView;
                animation.detachFromParentOncePlayed = true;
                var singleLevel = EntityDefOf.TransitionSingle.CreateView() as PlayerView;
                const int timer = 1500;
                // timer is in milliseconds, and the float cast makes this wait 1500 / 1000 = 1.5
                // seconds.
                Services.Delay((float)timer / 1000, () =>
                {
                    // The tapped level, so the transition text matches the level that is loaded.
                    var level = (int)index;
                    // parseLevel is CampaignIndex plus one, so a CampaignIndex of 2 gives 3.
                    var parseLevel = ((int)levels[level].CampaignIndex + 1);
                    Debug.Log("[LevelSelector] " + LevelSelectoryType + " - level : " + parseLevel);

                 
                    // Single, and any type not listed, plays on singleLevel. The other three play
                    // named clips on animation.
                    switch (LevelSelectoryType)
                    {
                        case LevelType.Twin:
                            animation.PlayAnimation("Transition02");
                            break;
                        case LevelType.Better:
                            animation.PlayAnimation("Transition03");
                            break;
                        case LevelType.Challenge:
                            animation.PlayAnimation("Transition04");
                            break;
                        case LevelType.Single:
                        default:
                            singleLevel.PlayAnimation("TransitionSingle");
                            break;
                    }

                    // These children are hidden for every type, before the branch below decides
                    // which text singleLevel shows.
                    var despTransitionText = animation.FindChild<TextField>("transiton_txt_desp");
                    despTransitionText.visibility = false;
                    var despBackground = animation.FindChild<Sprite>("bg_logo");
                    despBackground.visibility = false;

                    // The single-stage children are looked up inside singleLevel.
                    var singleBackground = singleLevel.FindChild<Sprite>("bg_logo_0001"); //text select map ( single)
                    singleBackground.visibility = false;
                    var singleTransitionText = singleLevel.FindChild<TextField>("txt_select_map");
                    singleTransitionText.visibility = false;

                    if (singleLevel != null && LevelSelectoryType == LevelType.Single)
                    {
                        singleBackground.visibility = false;
                        // Single uses the unshifted CampaignIndex: CampaignIndex 2 reads
                        // "lvl_sel_stage2", whereas the level text below would read
                        // "lvl_sel_lvl3".
                        singleTransitionText.LocalizedText = RegionDataManager.Instance.GetString("lvl_sel_stage" + (int)levels[level].CampaignIndex);
                        singleLevel.DetachFromParent();
                        this.AddChild(singleLevel);
                        // timer / 1000 is integer division here, so this wait is 1 second. When it
                        // ends, animation's done event triggers complete.
                        Services.Delay(timer / 1000, () => {
                            animation.DispatchEvent(new EventPlayAnimationDone());
                        });


                    }
                    else
                    {
                        if (LevelSelectoryType != LevelType.Single)
                        {
                            var roman = ConstUtils.ConvertDecimal(parseLevel);
                            Debug.Log("ROMAN: " + roman);

                            singleBackground.visibility = false;
                            // For CampaignIndex 2 the text is ConvertDecimal(3), then a space,
                            // then the string for "lvl_sel_lvl3".
                            singleTransitionText.LocalizedText = roman + " " + RegionDataManager.Instance.GetString("lvl_sel_lvl" + parseLevel);
                            singleLevel.DetachFromParent();
                            this.AddChild(singleLevel);
                            // The same 1-second integer wait as in the Single branch, again ending
                            // in complete through animation's done event.
                            Services.Delay(timer/ 1000, () => {
                                animation.DispatchEvent(new EventPlayAnimationDone());
                            });
                        }
                        else
                        {
                            Debug.Log("Not implement yet!");
                            DispatchEvent(new EventClosed());
                            // Closes the screen and goes back to the main menu without loading a
                            // level.
                            Services.ScreenTransitionManager.TransitionInByModule(UserInterfaceScreen.MainMenu);
                        }
                    }
                });

                // Plays sounds for the two named timeline events of animation only; other event
                // names are ignored.
                animation.AddEventListener(MovieClipEventArgs.TimelineEvent, (ev) => {
                    var animEvent = ev as MovieClipEventArgs;
                    if (animEvent.eventName == "playclickEvent")
                        Services.GameAudio.PlaySound("click"); //92 frame
                    else if (animEvent.eventName == "playswishEvent")
                        Services.GameAudio.PlaySound("swish"); //3 frame
                });

                // complete is declared before it is assigned so the lambda can pass itself to
                // RemoveEventListener. It is registered on both views and removes itself from both
                // on its first call, so the level loads once even if both report done.
                Action complete = null;
                complete += () => {
                    animation.RemoveEventListener(PlayerView.PLAY_ANIMATION_DONE_EVENT, complete);
                    ((DisplayObject)singleLevel).RemoveEventListener(PlayerView.PLAY_ANIMATION_DONE_EVENT, complete);
                    DispatchEvent(new EventClosed());
                    // The loading screen gets timer's value of 1500. The level change waits 2
                    // seconds, and the loading screen is hidden 2 seconds after that.
                    Services.ScreenTransitionManager.ShowLoadingScreen(timer);
                    Services.Delay(2, () =>
                    {
                        // Loads the tapped level (index), the same entry used for the
                        // transition text.
                        var levelData = levels[(int)index];

                        WorldLevelId worldId;
                        LevelId levelId;
                        // The level's Id needs an entry in LevelDataToAbsoluteIds for ChangeLevel
                        // to receive its world and level ids.
                        var converted = levelManager.LevelDataToAbsoluteIds.TryGetValue(levelData.Id, out worldId, out levelId);
                        Debug.Assert(converted);

                        levelManager.RWLevelController.ChangeLevel(worldId, levelId);
                        // InitialLevelState is entered only after ChangeLevel has been called.
                        Services.LevelState.ChangeState<InitialLevelState>();

                        Services.Delay(2f, () => Services.ScreenTransitionManager.HideLoadingScreen());
                    });
                };

                animation.AddEventListener(PlayerView.PLAY_ANIMATION_DONE_EVENT, complete);
                singleLevel.AddEventListener(PlayerView.PLAY_ANIMATION_DONE_EVENT, complete);
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
