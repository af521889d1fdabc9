using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The layer that shows the level's objectives and its modifier panel.
    /// </summary>
    [Component("LevelEnd/ObjectivesLayer", false)]
    public class ObjectivesLayer : Component
    {
        public enum State
        {
            ShowingModifiers,
            HidingModifiersSBS
        }

        public State CurrentState { get; private set; }

        public void ShowModifiers(bool show)
        {
            CurrentState = show ? State.ShowingModifiers : State.HidingModifiersSBS;
        }
    }
}
