using System;

namespace Game.Scripts.Stages
{
    /// <summary>
    /// A command that runs an action; its name and order (its place among a stage's commands)
    /// label it.
    /// </summary>
    public class OnCommandCommand : GameCommand
    {
        public OnCommandCommand(string name, Action action, int order) =>
            (Name, Action, Order) = (name, action, order);

        public string Name { get; }
        public Action Action { get; }
        public int Order { get; }

        public override bool Execute()
        {
            Action();
            return true;
        }
    }
}
