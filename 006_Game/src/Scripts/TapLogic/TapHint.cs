/*
 * A pausable move helper that gives one tap hint. CheckMoveHelperConditions passes only while
 * hintShown is false, so hintShown is the single flag that stops a second hint. The settings,
 * level, clusterizer, tap logic and board-effect fields are the parts it works with.
 */
using Game.BoardEffects;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    public class TapHint : MoveHelperBase, IPausable
    {
        private GameSettings gameSettings;

        private Level level;

        private Clusterizer clusterizer;

        private FreeBlastTapLogic tapLogic;

        private BoardEffectManager boardEffectManager;

        /// <summary>
        /// This is the only state CheckMoveHelperConditions reads. Once it is true, that check
        /// returns false.
        /// </summary>
        private bool hintShown;

        protected override void OnStartMoveHelper()
        {
        }

        public override void OnStop()
        {
        }

        private void ResetHint(Tile tile)
        {
        }

        private void ResetHint()
        {
        }

        protected override void Help()
        {
        }

        /// <summary>
        /// The hint is given once, until it is reset.
        /// </summary>
        protected override bool CheckMoveHelperConditions()
        {
            return !hintShown;
        }
    }
}
