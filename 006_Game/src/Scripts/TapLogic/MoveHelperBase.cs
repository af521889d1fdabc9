using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Gives helpful suggestions on what to do next after 
    /// a player becomes idle from a move perspective, but
    /// not so in depth as to playing a move.
    /// </summary>
    public abstract class MoveHelperBase : ActionHelperBase, IFastAccess
    {
        private FreeBlastTapLogic tapLogic;
        private Level level;
        private InputHandler inputHandler;

        /// <summary>
        /// These are resolved before OnStartMoveHelper, so derived start code can rely on them.
        /// </summary>
        protected override void OnStartActionHelper()
        {
            tapLogic = Find.First<FreeBlastTapLogic>();
            level = Find.First<Level>();
            inputHandler = Find.First<InputHandler>();
            OnStartMoveHelper();
        }

        /// <summary>
        /// On start method to be implemented in the deriving move helper classes.
        /// </summary>
        protected virtual void OnStartMoveHelper() { }
        #region Fast access stuff
        /// <summary>
        /// Fast-access writes are ignored for move helpers.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) { }
        #endregion

        /// <summary>
        /// Derived helpers decide here whether their suggestion applies in the current board state.
        /// </summary>
        protected abstract bool CheckMoveHelperConditions();

        /// <summary>
        /// A move helper helps once the tap logic says it is time to help the player and its own
        /// conditions hold.
        /// </summary>
        protected override bool CheckActionHelperConditions()
        {
            return tapLogic.IsTimeToHelp && CheckMoveHelperConditions();
        }

        /// <summary>
        /// Helps when it is time to: run on the game object's late updates.
        /// </summary>
        public void UpdateLateMoveHelper()
        {
            if (CheckActionHelperConditions())
                Help();
        }
    }
}
