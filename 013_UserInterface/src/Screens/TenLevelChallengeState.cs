/*
 * Holds per-player progress for the ten-level challenge: a score, a count of completed levels and
 * a flag asking for a data refresh. While it exists, it listens for the global game-restart event
 * and registers itself with each restart.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace UserInterface.Screens
{
    public class TenLevelChallengeState : Component, IFastAccess
    {
        public int Score { get; set; }
        public int LevelsCompleted { get; set; }
        public bool NeedRefreshData { get; set; }
        protected override void OnCreate()
        {
            GlobalUIManager.instance.EventGameRestarting += this.OnGameRestarting;
            base.OnCreate();
        }
        private void OnGameRestarting(Game.Scripts.Events.GameRestartEventArgs args)
        {
            // Adds this component to the restart's list of referenced scripts and setups, once for
            // each restart event raised.
            args.ReferenceHolder.ReferenceScriptsAndSetups.Add(this);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The unsubscribe happens only when the GenericUIManager instance is not null.
            if (!GenericUIManager.Instance.IsNull())
            {
                GlobalUIManager.instance.EventGameRestarting -= this.OnGameRestarting;
            }
        }
    }
}
