using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A button on the map whose look is an animation state.
    /// </summary>
    public class AnimatorButton : Component
    {
        public enum State
        {
            AnimIdle,
        }

        public State CurrentState { get; private set; }

        public void Activate(State state)
        {
            Enabled = true;
            CurrentState = state;
        }
    }
}
