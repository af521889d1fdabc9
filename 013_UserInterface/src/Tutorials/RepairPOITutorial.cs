/*
 * Leads the player from the destination button to the story map and opens a fixed point of
 * interest there. After the tap, it polls until the current menu is a StoryMapMenu and triggers
 * that menu's level button for the tutorial location. If the narrative tutorial's condition does
 * not evaluate true, it advances at once; otherwise it advances when the map menu is disposed.
 * Reaching Finished marks this tutorial passed.
 */
using Game;
using Game.Scripts;
using Game.Scripts.Events;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.MovieClips;
using UserInterface.Screens;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;

namespace UserInterface.Tutorials
{
    public sealed class RepairPOITutorial : TutorialBase<RepairPOITutorial.Step>
    {
        /// <summary>
        /// Codename passed to the map's level button handler to open the tutorial location.
        /// </summary>
        private const string kTutorialPOI = "Loc1_Building1";

        public enum Step
        {
            EnterMainMenu,
            WaitForMap,
            WaitForNarrative,
            Finished
        }

        public override string ID
        {
            get { return "RepairPOITutorial"; }
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.EnterMainMenu:
                    ShowTapOnMovieClip(Root.GetChildByName<MovieClip>("btnDestination"));
                    Root.GetChildByName<MovieClip>("btnDestination").onPressed += delegate { Advance(); };
                    break;

                case Step.WaitForMap:
                    // The predicate is polled until the current menu is a StoryMapMenu. The
                    // callback's bool argument is not read.
                    Root.WaitFor(delegate { return MenuManager.Instance.currentMenu is StoryMapMenu; }, delegate(bool r)
                    {
                        var storyMapMenu = MenuManager.Instance.currentMenu as StoryMapMenu;
                        storyMapMenu.onLevelButtonPress(kTutorialPOI,null,null);
                        // Advance runs only once per path: it is called directly here, or later
                        // from the map's onDispose.
                        if (!SoftTutorialManager.instance.Evaluate<NarrativeMenuTutorial>())
                        {
                            Advance();
                            return;
                        }

                        storyMapMenu.onDispose += delegate
                        {
                            Advance();
                        };
                    }, 1);
                    break;

                case Step.WaitForNarrative:
                    // This step has no wait of its own and passes straight through to Finished.
                    Advance();
                    break;

                case Step.Finished:
                    TutorialManager.Instance.SetTutorialWasPassed<RepairPOITutorial>();
                    break;
            }
        }


        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.EnterMainMenu:
                    // Removes the press listener that was added for the destination button in
                    // StartStep.
                    Root.GetChildByName<MovieClip>("btnDestination").RemoveAllEventListenersForType("onPressed");
                    break;

                case Step.WaitForMap:
                    break;

                case Step.WaitForNarrative:
                    break;
            }
        }
    }
}
