namespace Game.Scripts
{
    /// <summary>
    /// A tile life-cycle handler whose tile is falling, which character skills don't take.
    /// </summary>
    public interface IFallingTile
    {
    }
}
