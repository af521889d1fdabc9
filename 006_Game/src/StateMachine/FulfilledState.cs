using Game.Scripts.Stages;

namespace Game.StateMachine
{
    /// <summary>
    /// The state of a stage whose conditions are fulfilled.
    /// </summary>
    public class FulfilledState
    {
        public FulfilledState(Stage stage)
        {
            Stage = stage;
        }

        public Stage Stage { get; }
    }
}
