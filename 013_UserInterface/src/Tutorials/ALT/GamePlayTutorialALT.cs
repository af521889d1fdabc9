/*
 * Drives a TutorialBase step machine over the nested Step enum through StartStep and EndStep. Its
 * fields hold the character manager and character data, a board-edge fade, a ClippingInfo value, a
 * staged camera, tap logic, rewarding, a tap hint and a sprite hole, all shared across the steps
 * of one instance. Separate callbacks handle the first and third collected clusters, alongside a
 * parameterless ClusterCollected overload and one that takes a Character.
 */
using System.Runtime.CompilerServices;
using Game.Characters;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Manhattan;
using Game.Utils;
using Game.Utils.Transitioning;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Screens;

namespace UserInterface.Tutorials.ALT
{
    public sealed class GamePlayTutorialALT : TutorialBase<GamePlayTutorialALT.Step>
    {
        /// <summary>
        /// Fifteen members valued 0 to 14 in declared order.
        /// </summary>
        public enum Step
        {
            WaitForLevelStart,
            WaitForStageTransitionFirst,
            ShowMessage,
            ShowHUD,
            ShowTapOnBallsFirst,
            WaitAfterTap,
            ShowTapOnBallsSecond,
            WaitForStageTransitionSecond,
            ShowAfterTapMessage,
            HighlightGoal,
            FreePlay,
            LevelEndSequence,
            WaitForCameraAnimation,
            Victory,
            Finished
        }

        public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        //internal state
        private CharacterManager characterManager;
        private CharacterData character;
        private BoardEdgeFade boardEdgeFade;
        private ClippingInfo originalClipping;
        private StagedCamera stagedCamera;
        private FreeBlastTapLogic tapLogic;
        private Rewarding rewarding;
        private TapHint tapHint;
        private Sprite hole;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GamePlayTutorialALT()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnAppFocusLost()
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
        /// Takes a text ID together with a plain int step rather than a Step value, so callers pass
        /// a number directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTapOnBalls(string textID, int step)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FirstClusterCollected(Cluster cluster)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThirdClusterCollected(Cluster cluster, bool hasFollowUp)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClusterCollected()
        {
        }

        /// <summary>
        /// A call that passes a Character, or null, binds to this overload; a call with no argument
        /// binds to the parameterless one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClusterCollected(Character character)
        {
        }
    }
}
