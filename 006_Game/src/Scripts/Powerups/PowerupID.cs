namespace Game.Scripts.Powerups
{
    /// <summary>
    /// The powerups that move tiles instead of blasting them.
    /// </summary>
    public enum PowerupID
    {
        Mover,
        Swapper
    }
}
