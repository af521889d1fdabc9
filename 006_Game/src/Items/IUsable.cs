namespace Game.Items
{
    /// <summary>
    /// An inventory item that does something when used.
    /// </summary>
    public interface IUsable
    {
        void Use();
    }
}
