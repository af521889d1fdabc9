/*
 * A hammer tutorial built on TutorialBase with its own Step enum, overriding OnStart and OnStop as
 * well as StartStep and EndStep. The hammer button, the inventory, an initial hammer count and the
 * tap logic are held on the instance. Private callbacks cover purchased moves, hammer activation
 * and hammer deactivation.
 */
using System.Runtime.CompilerServices;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.MovieClips;
using Game.Inventories;

namespace UserInterface.Tutorials.ALT
{
    public class HammerTutorialALT : TutorialBase<HammerTutorialALT.Step>
    {
        /// <summary>
        /// Eight members valued 0 to 7 in declared order.
        /// </summary>
        public enum Step
        {
            WaitForStageTransition,
            ShowTapOnHammer,
            UseHammer,
            WaitForStageTransition2,
            HighlightHammer,
            FreePlay,
            LevelEndSequence,
            Finished
        }

        public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        //internal state
        private IngameHUDHammerButton btnHammer;
        private Inventory inventory;
        /// <summary>
        /// Get-only auto-properties: each has its own hidden backing storage, separate from the
        /// lowercase fields above, and can be assigned only in the constructor.
        /// </summary>
        private IngameHUDHammerButton BtnHammer { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private Inventory Inventory { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private int initialHammerCount;
        private FreeBlastTapLogic tapLogic;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HammerTutorialALT()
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


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMovesPurchased()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHammerTime()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHammerDeactivate()
        {
        }
    }
}
