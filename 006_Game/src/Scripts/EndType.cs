namespace Game.Scripts
{
    /// <summary>
    /// How a level ends: on its objectives screen or on its end summary.
    /// </summary>
    public enum EndType
    {
        Objective,
        End
    }
}
