namespace Game.AI
{
    /// <summary>
    /// An agent that AIEnvironment.SetAgent hands the level to; each agent scores its own moves.
    /// </summary>
    public interface IAIAgent
    {
        /// <summary>
        /// The move the agent chooses among its valid ones by their fitness.
        /// </summary>
        IAIAction ChooseAction();
    }
}
