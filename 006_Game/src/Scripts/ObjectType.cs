namespace Game.Scripts
{
    /// <summary>
    /// The kind of object a tile holds.
    /// </summary>
    public enum ObjectType
    {
        Tile,
        Ball,
        Item
    }
}
