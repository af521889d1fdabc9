namespace Game.DataTables
{
    /// <summary>
    /// Whether a level lets the player choose among characters of different ranks (the character
    /// selector is shown) or not.
    /// </summary>
    public enum CharacterRankMixing
    {
        Enable,
        Disable
    }
}
