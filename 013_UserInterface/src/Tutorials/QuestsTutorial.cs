/*
 * Teaches the quests flow, starting when the main menu is entered. It waits for the main menu to
 * be ready, then taps the task list button, then the missions button, and finally the first quest
 * in the list. Each step is ended by a hand-tap callback or a button press. The main menu and the
 * StoriesQuests screen are captured in earlier steps and reused later, and the hand is rescaled
 * from step to step.
 */
using Game;
using Game.Inventories;
using Game.Scripts.Events;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Tutorials
{
    public sealed class QuestsTutorial : TutorialBase<QuestsTutorial.Step>
    {
        public enum Step
        {
            WaitForAnimation,
            ShowTapOnTaskList,
            ShowTapOnMissions,
            ShowQuestTooltip,
            Finished
        }

        #region Tutorial Conditions

        /// <summary>
        /// Fires the tutorial's callback whenever an EnterMainMenuEventArgs event arrives through
        /// the shared event handler.
        /// </summary>
        public class Condition : TutorialCondition
        {
            protected override void RegisterEvents()
            {
                // Must be paired with UnregisterEvents, or the condition keeps receiving main-menu
                // events.
                Game.Scripts.Events.Handler.instance.addHandler(this.EnterMainMenu);
            }

            protected override void UnregisterEvents()
            {
                Game.Scripts.Events.Handler.instance.removeHandler(this.EnterMainMenu);
            }

            private void EnterMainMenu(EnterMainMenuEventArgs args)
            {
                InvokeCallback();
            }
        }

        #endregion
        /// <summary>
        /// Only ever set to null here.
        /// </summary>
        private MovieClip questsHitZone;
        private Screens.MainMenu mainMenu;
        public override string ID
        {
            get { return "QuestsTutorial"; }
        }

        /// <summary>
        /// Reads the "list" child of storiesQuests, so it only works after ShowTapOnMissions has
        /// assigned that field.
        /// </summary>
        private MovieClip ItemList
        {
            get { return storiesQuests.GetChildByName("list") as MovieClip; }
        }

        private Screens.StoriesQuests storiesQuests;

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForAnimation:
                    MenuManager.Instance.GetMenuOfType<Screens.MainMenu>().onScreenReady += delegate(UserInterface.Screens.MainMenu result)
                    {
                        // The ready menu is stored, because later steps read btnTaskList from it.
                        mainMenu = result;
                        tutorialHand.Scale = 1f;
                        Advance();
                    };
                    break;
                case Step.ShowTapOnTaskList:
                    tutorialHand.Scale = 1f;
                    ShowTapOnMovieClip(mainMenu.btnTaskList,delegate { Advance(); }, "Hand Tap", 75);
                    // Both the hand-tap callback and the button press lead to Advance. The press
                    // path waits 0.7 seconds first.
                    mainMenu.btnTaskList.onPressed += delegate { Root.WaitFor(0.7f, delegate { Advance(); }); };
                    break;
                case Step.ShowTapOnMissions:
                {
                    tutorialHand.Scale = 1f;
                    storiesQuests = MenuManager.Instance.GetMenuOfType<Screens.StoriesQuests>();
                    ShowTapOnMovieClip(storiesQuests.btnMissions, delegate { Advance(); },"Hand Tap",25);

                    // Half a second after the missions press, the first quest item and the back
                    // button are wired up. Back only hides the hand and does not advance.
                    storiesQuests.btnMissions.onPressed += delegate { Root.WaitFor(0.5f, delegate {
                        storiesQuests.ItemList[0].onPressed += ( b) => Advance();

                        storiesQuests.btnBack.onPressed += delegate {
                            tutorialHand.Hide();
                        }; }); };
                    break;
                }
                case Step.ShowQuestTooltip:
                    tutorialHand.Scale = 0.8f;
                    var quest = storiesQuests.ItemList[0];
                    ShowTapOnMovieClip(quest, delegate { Advance(); }, "Hand Tap", 55, "effetFoliaBt");

                    // Advances only when the current progress is a QuestProgressInfo whose quest
                    // is clientOnly. The preview background is shown just for ONGOING quests.
                    quest.onPressed += (b) =>
                    {
                        QuestProgressInfo progressInfo = Game.Scripts.Events.Handler.instance.progress as QuestProgressInfo;
                        if (progressInfo != null && progressInfo.quest != null && progressInfo.quest.clientOnly)
                        {
                            var previewBackground = Root.GetChildByName("previewBG") as MovieClip;
                            if (previewBackground != null)
                            {
                                previewBackground.visible = progressInfo.quest.type == Quest.Type.ONGOING;
                            }

                            Advance();
                        }

                    };
                    break;
                case Step.Finished:
                    tutorialHand.Scale = 1f;
                    TutorialManager.Instance.SetTutorialWasPassed<QuestsTutorial>();
                    break;
            }
        }


        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.ShowTapOnTaskList:
                    tutorialHand.Scale = 0.8f;
                    // Clears every onPressed listener on the button, including the delayed-advance
                    // handler added in StartStep.
                    mainMenu.btnTaskList.RemoveAllEventListenersForType("onPressed");
                    questsHitZone = null;
                    HideDim();
                    break;
                case Step.ShowTapOnMissions:
                    tutorialHand.Scale = 0.8f;
                    storiesQuests.btnMissions.RemoveAllEventListenersForType("onPressed");
                    storiesQuests.btnBack.RemoveAllEventListenersForType("onPressed");
                    storiesQuests.ItemList[0].RemoveAllEventListenersForType("onPressed");
                    tutorialHand.Hide();
                    HideMessages();
                    break;
                    
                case Step.ShowQuestTooltip:
                    storiesQuests.ItemList[0].RemoveAllEventListenersForType("onPressed");
                    break;
                    
            }
        }

    }
}
