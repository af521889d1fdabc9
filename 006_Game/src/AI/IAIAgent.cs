namespace Game.AI
{
    /// <summary>
    /// An agent that AIEnvironment.SetAgent hands the level to; each agent scores its own moves.
    /// </summary>
    public interface IAIAgent
    {
    }
}
