namespace Game.Scripts.Narrative
{
    /// <summary>
    /// Runs executions (coroutines); Current is the game's one agent.
    /// </summary>
    public class ExecutionAgent
    {
        public static ExecutionAgent Current { get; } = new ExecutionAgent();

        /// <summary>
        /// Stops a running execution: it is canceled.
        /// </summary>
        public void Stop(Coroutine execution)
        {
            execution.Cancel();
        }
    }
}
