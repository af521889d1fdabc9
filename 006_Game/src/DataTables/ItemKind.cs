namespace Game.DataTables
{
    /// <summary>
    /// What an item is to a collection event.
    /// </summary>
    public enum ItemKind
    {
        Collectible
    }
}
