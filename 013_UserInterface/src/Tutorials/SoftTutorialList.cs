/*
 * Holds the static table of booters that chain soft tutorials, and the story list tutorial. Each
 * booter lists the soft tutorial types to queue next and an optional level condition. The story
 * list tutorial waits for the main menu, taps the task list, waits for the StoriesQuests menu to
 * load, and taps its first story item. It then waits for the narrative's speech bubbles, and each
 * step falls through with Advance when its screen or item is missing.
 */
using System;
using System.Collections.Generic;
using Game.Scripts;
using Game.Tutorials;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.MovieClips;
using UserInterface.Screens;
using Newtonsoft.Json;

namespace UserInterface.Tutorials
{
    internal static class SoftTutorialList
    {
        /// <summary>
        /// In every entry levelCodename is null, and any level match is carried by the condition.
        /// levelIndex is zero-based while the labels count from one, so "Longshot 12" uses index
        /// 11.
        /// </summary>
        internal static readonly List<Booter> kBooters = new List<Booter>() {
            new Booter // Main Menu
            {
                // The first two entries have no condition; only the trailing labels set them
                // apart.
                levelCodename = null,
                condition = null,
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.StoriesQuests }
            },
            new Booter // Level Intro
            {
                levelCodename = null,
                condition = null,
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuyBeePower }
            },
            new Booter // Level Aloft
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "aloft", levelIndex = 0 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuyBeePower, SoftTutorialType.UseBeePower }
            },
            new Booter // Level Aloft 7
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "aloft", levelIndex = 6 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuyHeal, SoftTutorialType.UseHeal }
            },
            new Booter // Level Icequake
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "icequake", levelIndex = 0 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuyBeePower, SoftTutorialType.UseBeePower }
            },
            new Booter // Level Icequake 9
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "icequake", levelIndex = 8 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuyFreq, SoftTutorialType.UseFreq }
            },
            new Booter // Level Longshot
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "longshot", levelIndex = 0 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuySuper, SoftTutorialType.UseSuper }
            },
            new Booter // Level Longshot 12
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "longshot", levelIndex = 11 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuySnip, SoftTutorialType.UseSnip}
            },
            new Booter // Level Oxygen
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "oxygen", levelIndex = 0 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuyChop, SoftTutorialType.UseChop }
            },
            new Booter // Level Oxygen 17
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "oxygen", levelIndex = 16 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.BuyCross, SoftTutorialType.UseCross }
            },
            new Booter // Level Icequake 2
            {
                levelCodename = null,
                condition = new TutorialLevelCondition(){ levelCodename = "icequake", levelIndex = 1 },
                nextTutorialTypes = new List<SoftTutorialType>() { SoftTutorialType.Promotion }
            }
        };
    }

    public class StoryListTutorial : TutorialBase<StoryListTutorial.Step>
    {
        #region Tutorial Conditions

        /// <summary>
        /// Fires the tutorial's callback each time an EnterMainMenuEventArgs event reaches the
        /// shared handler.
        /// </summary>
        public class Condition : TutorialCondition
        {
            protected override void RegisterEvents()
            {
                Game.Scripts.Events.Handler.instance.addHandler(this.EnterMainMenu);
            }

            protected override void UnregisterEvents()
            {
                Game.Scripts.Events.Handler.instance.removeHandler(this.EnterMainMenu);
            }

            private void EnterMainMenu(Game.Scripts.Events.EnterMainMenuEventArgs args)
            {
                InvokeCallback();
            }
        }

        #endregion
        public enum Step
        {
            WaitForStart,
            WaitForAnimation,
            ShowTapOnTaskList,
            WaitTaskListMenuToOpen,
            WaitForTaskListMenuAnimation,
            ShowTapOnStoryListItem,
            WaitNarrativeBubble,
            Finished
        }

        public override string ID
        {
            get { return "StoryListTutorial"; }
        }

        private Screens.MainMenu mainMenu;
        private Screens.StoriesQuests storiesQuestsMenu;
        private TaskListStoryItem taskListStoryItem;
        private Screens.Narrative narrativeMenu;

        /// <summary>
        /// WaitForStart has no case here, so nothing in this class starts or advances it.
        /// </summary>
        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForAnimation:
                    MenuManager.Instance.GetMenuOfType<Screens.MainMenu>().onScreenReady += delegate(Screens.MainMenu result) {
                                                 mainMenu = result;
                                                 Advance();
                                             };
                    break;

                case Step.ShowTapOnTaskList:
                    mainMenu.btnTaskList.onPressed += OnButtonTaskListTapped;
                    ShowTapOnMovieClip(mainMenu.btnTaskList);
                    break;

                case Step.WaitTaskListMenuToOpen:
                    // Sets a static flag on TutorialCondition. Nothing in this class resets it.
                    TutorialCondition.CheckImmediatly = true;
                    break;

                case Step.WaitForTaskListMenuAnimation:
                    storiesQuestsMenu = MenuManager.Instance.currentMenu as Screens.StoriesQuests;
                    // OnStoriesQuestsMenuOpen is called directly. If the current menu is not
                    // StoriesQuests, nothing in this step advances.
                    if (storiesQuestsMenu != null)
                        OnStoriesQuestsMenuOpen(null, null);
                    break;

                case Step.ShowTapOnStoryListItem:
                    // Needs an item that is still attached to a parent. Otherwise the step is
                    // skipped.
                    if (taskListStoryItem != null && taskListStoryItem.parent != null)
                    {
                        // The item's press handler is attached only after the hand-tap callback
                        // fires.
                        ShowTapOnMovieClip(taskListStoryItem, delegate { taskListStoryItem.onPressed += OnStoryItemTapped; }, "Hand Tap", 20);
                    }
                    else
                    {
                        Advance();
                    }
                    break;
                    
                case Step.WaitNarrativeBubble:
                    narrativeMenu = MenuManager.Instance.currentMenu as Screens.Narrative;
                    if (narrativeMenu != null)
                        narrativeMenu.onAllSpeechBubbleShown += OnNarrativeSpeechBubbleShown;
                    else
                        Advance();
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForAnimation:
                    break;

                case Step.ShowTapOnTaskList:
                    mainMenu.btnTaskList.onPressed -= OnButtonTaskListTapped;
                    HideArrow();
                    break;

                case Step.WaitForTaskListMenuAnimation:
                    storiesQuestsMenu.RemoveAllEventListenersForType("onMenuLoad");
                    break;

                case Step.ShowTapOnStoryListItem:
                    if (taskListStoryItem != null)
                        taskListStoryItem.RemoveAllEventListenersForType("onPressed");
                    HideArrow();
                    break;

                case Step.WaitNarrativeBubble:
                    if (narrativeMenu != null)
                        narrativeMenu.RemoveAllEventListenersForType("onAllSpeechBubbleShown");
                    break;
            }
        }

        private void OnButtonTaskListTapped(object sender, TouchEventArgs touchEvent)
        {
            Advance();
        }

        private void OnStoriesQuestsMenuOpen(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            storiesQuestsMenu = MenuManager.Instance.currentMenu as Screens.StoriesQuests;
            // Advance for this step comes only when the menu's onMenuLoad fires.
            storiesQuestsMenu.onMenuLoad += OnStoriesQuestsMenuLoaded;
        }

        private void OnStoriesQuestsMenuLoaded(object sender, EventArgs e)
        {
            // If the magazine is empty, taskListStoryItem stays null and ShowTapOnStoryListItem
            // advances straight away.
            if (storiesQuestsMenu.magazine.Length > 0)
                taskListStoryItem = storiesQuestsMenu.magazine[0];

            Advance();
        }

        private void OnStoryItemTapped(object sender, TouchEventArgs touchEvent)
        {
            Advance();
        }

        private void OnNarrativeSpeechBubbleShown()
        {
            // Hooks the exit transition before advancing, so leaving the narrative advances once
            // more.
            narrativeMenu.afterNarrativeExitTransition += OnBtnChooseTapped;
            Advance();
        }

        private void OnBtnChooseTapped(object sender, TouchEventArgs touchEvent)
        {
            Advance();
        }
    }
}
