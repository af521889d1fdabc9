/*
 * A two-tooltip tutorial on TutorialBase, set up with a SoftTutorialType and a wait time passed to
 * the constructor. Besides the StartStep and EndStep overrides over its Step enum, it has private
 * StartStep and FinishStep overloads that take an int step. It also overrides OnStart and OnStop
 * and has private EventManager and GameLogic accessors.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using UserInterface.MovieClips;

namespace UserInterface.Tutorials
{
    public class TwoStepObjectTutorial : TutorialBase<TwoStepObjectTutorial.Step>
    {
        public enum Step
        {
            WaitForTransition,
            ShowTooltipOne,
            WaitForNext,
            ShowTooltipTwo,
            FreePlay,
            LevelEndSequence,
            Finished
        }

        /// <summary>
        /// Get-only, so it can be set only in the constructor.
        /// </summary>
        public SoftTutorialType TutorialType { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        //internal state
        private float waitingTimeBetweenSteps;
        private FreeBlastTapLogic tapLogic;
        private Sprite hole;

        private EventManager EventManager { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private GameLogic GameLogic { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// waitingTimeBetweenSteps defaults to 1f when the caller leaves it out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TwoStepObjectTutorial(SoftTutorialType tutorialType, float waitingTimeBetweenSteps = 1f)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStop()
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

        /// <summary>
        /// An int argument binds to this overload, while a Step value binds to the protected
        /// override above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartStep(int step)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FinishStep(int step)
        {
        }
    }
}
