/*
 * Defines a beach-ball tutorial on TutorialBase, closed over its own nested Step enum, so the
 * StartStep and EndStep overrides receive values of that enum. The tap logic and sprite hole
 * fields live on the instance, so the step overrides and the private helpers for ball taps and
 * collected clusters all reach the same objects.
 */
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using System.Reactive.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.MovieClips;
using System.Runtime.CompilerServices;

namespace UserInterface.Tutorials.ALT
{
    public class BeachBallTutorialALT : TutorialBase<BeachBallTutorialALT.Step>
    {
        /// <summary>
        /// Members take underlying values 0 to 7 in declared order, so inserting or reordering
        /// names changes any stored or compared integer value.
        /// </summary>
        public enum Step
        {
            WaitForTransition,
            ShowBallAndLine,
            ShowBallsFirst,
            WaitForNext,
            ShowBallsSecond,
            FreePlay,
            LevelEndSequence,
            Finished
        }

        public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        //internal state
        private FreeBlastTapLogic tapLogic;
        private Sprite hole;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BeachBallTutorialALT()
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
        private void ShowTapOnBalls(bool isFirstStep, string textID)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClusterCollected(Cluster cluster)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTapOnBallsEnded()
        {
        }
    }
}
