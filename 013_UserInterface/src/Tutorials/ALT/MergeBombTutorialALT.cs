/*
 * A merge-bomb tutorial on TutorialBase that steps through its Step enum via StartStep and
 * EndStep. Tap logic and a sprite hole live on the instance, so they can be used across steps.
 * Private callbacks handle a tap on a limited tile, a collected cluster and the end of a tap
 * prompt.
 */
using System.Runtime.CompilerServices;
using Game.Characters;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Layout;
using UserInterface.MovieClips;

namespace UserInterface.Tutorials.ALT
{
    public sealed class MergeBombTutorialALT : TutorialBase<MergeBombTutorialALT.Step>
    {
        /// <summary>
        /// Sixteen members valued 0 to 15 in declared order.
        /// </summary>
        public enum Step
        {
            WaitForStageTransition,
            StartingDelay,
            ShowTapOnBalls,
            WaitForPowerUpCombo,
            ShowTapOnPowerUps,
            WaitForStageTransition2,
            ShowTapOnBallsSecond,
            WaitForPowerUpCombo2,
            ShowTapOnPowerUpsSecond,
            WaitForStageTransition3,
            ShowTapOnBallsThird,
            WaitForPowerUpCombo3,
            ShowTapOnPowerUpsThird,
            FreePlay,
            LevelEndSequence,
            Finished
        }

        public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        //internal state
        private FreeBlastTapLogic tapLogic;
        private Sprite hole;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MergeBombTutorialALT()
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
        /// alignPosition defaults to AnchorBottom. The default is compiled into each call site, so
        /// if it changes, callers that omit the argument keep AnchorBottom until they are rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTapOnBalls(bool isPowerUp, string textID, VerticalAnchor alignPosition = VerticalAnchor.AnchorBottom)
        {
        }

        /// <summary>
        /// Takes a single Tile, which fits an Action&lt;Tile&gt; callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FreeLimitTap(Tile obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClusterCollected(Cluster obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTapOnBallsEnded()
        {
        }
    }
}
