namespace Game.Scripts.Stages
{
    /// <summary>
    /// A stage's command that runs when the event manager raises the game event of its name
    /// ("event_start").
    /// </summary>
    public class OnEventCommand : GameCommand
    {
        private readonly GameCommand command;

        public OnEventCommand(Stage stage, GameCommand command, string eventName) =>
            (Stage, this.command, EventName) = (stage, command, eventName);

        public Stage Stage { get; }

        public string EventName { get; }

        public override bool Execute() => command.Execute();
    }
}
