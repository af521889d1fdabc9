namespace Game.DataTables
{
    /// <summary>
    /// The character slot a narrative step shows its speaker in, read from the narrative table's
    /// CharacterSlot column.
    /// </summary>
    public class CharacterSlot
    {
    }
}
