/*
 * Runs a TutorialBase step machine keyed by its own Step enum, whose StartStep and EndStep
 * overrides receive each step value. Instance fields keep the clusterizer, character manager, tap
 * logic, main menu, in-game HUD, a sprite hole and a cluster size, so the step overrides and the
 * handlers below share the same objects. The handlers have the shapes of .NET callbacks for touch
 * taps, removal from the stage, level finishing, an intro load and cluster collection.
 */
using System;
using System.Runtime.CompilerServices;
using Game.Characters;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Layout;
using UserInterface.MovieClips;
using UserInterface.Screens;

namespace UserInterface.Tutorials.ALT
{
    public sealed class CharacterSkillTutorialALT : TutorialBase<CharacterSkillTutorialALT.Step>
    {
        /// <summary>
        /// Seventeen members with underlying values 0 to 16 in declared order, so Finished is 16.
        /// </summary>
        public enum Step
        {
            EnterMainMenu,
            WaitForLevelLoad,
            WaitForLevelStart,
            WaitForStageTransition,
            ShowTapOnBallsFirst,
            WaitBeforeNextStep,
            ShowTapOnBallsSecond,
            WaitBeforeNextStep2,
            ShowTapOnBallsThird,
            WaitForSkillCharge,
            ShowArrowAndWaitForSkillUse,
            WaitBeforeNextStep3,
            ShowSkillBar,
            FreePlay,
            LevelEndSequence,
            Victory,
            Finished
        }
        
        //internal state
        private Clusterizer clusterizer;
        private CharacterManager characterManager;
        private FreeBlastTapLogic tapLogic;
        private MainMenu mainMenu;
        private IngameHUD ingameHUD;
        private Sprite hole;
        private int clusterSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnAppFocusLost()
        {
        }

        public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CharacterSkillTutorialALT()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void StartStep(Step step)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void EndStep(Step step)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTapOnBalls(string textID)
        {
        }

        /// <summary>
        /// Matches the (sender, TouchEventArgs) pattern used for touch-tap subscriptions, as
        /// BtnStart_TouchTap below also does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSkill_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Has the EventHandler shape (object, EventArgs), so it can be attached to a plain .NET
        /// event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowArrowAndWaitForSkillUseIngameHUDRemovedFromStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClusterCollected(Cluster cluster)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMoveToVictory(object sender, LevelFinishedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelIntroLoaded(string obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnStart_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTapOnBallsEnded()
        {
        }


        /// <summary>
        /// This overload takes one object argument, which fits an Action&lt;object&gt; callback; a
        /// call with no arguments binds to the parameterless overload above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTapOnBallsEnded(object x)
        {
        }
    }
}
