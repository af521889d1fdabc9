using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Game.SocialEvents.ConcreteEvents;
using Game.SocialEvents;

namespace UserInterface.MovieClips
{
    public partial class ButtonProgressEvent : SocialEventButton<ProgressEvent>, IScoreChangeAnimation, IFastAccess
    {
        /// <summary>
        /// Public and parameterless, so the button can be created wherever default construction is
        /// required.
        /// </summary>
        public ButtonProgressEvent()
        {
        }

        /// <summary>
        /// Updates the controls with the latest information for an event.
        /// </summary>
        protected override void UpdateStatus()
        {
        }

        #region Score change animation

        /// <summary>
        /// Updates the existing score label data.
        /// </summary>
        /// <param name="currentScore">Information about the label's current score.</param>
        /// <param name="targetScore">Information about the label's target score.</param>
        /// <param name="delay">Time delay at which the label text changes.</param>
        private void UpdateScoreLabel(int currentScore, int targetScore, float delay)
        {
        }

        /// <summary>
        /// Repositions the suitcase to the initial position.
        /// </summary>
        private void RevertSuitcasePosition(object obj)
        {
        
        }

        /// <summary>
        /// Animates the suitcase to the final position.
        /// </summary>
        private void MoveSuitcase(object obj)
        {
        }
        #endregion

        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference, so
        /// it cannot clash with members inherited from SocialEventButton.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
