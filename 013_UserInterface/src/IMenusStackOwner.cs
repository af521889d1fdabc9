namespace UserInterface
{
    /// <summary>
    /// A display object that holds a menu stack and the menus it registers: the UI root.
    /// </summary>
    public interface IMenusStackOwner
    {
    }
}
