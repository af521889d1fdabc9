namespace Game.AI
{
    /// <summary>
    /// One move an agent can make on the level reached through its AIEnvironment.
    /// </summary>
    public interface IAIAction
    {
        AIEnvironment AIEnvironment { get; }

        void DoAction();
    }
}
