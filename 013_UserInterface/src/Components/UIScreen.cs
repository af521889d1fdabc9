namespace UserInterface.Components
{
    /// <summary>
    /// A full screen, as against a popup: the UI root pops the popups above one when the game
    /// restarts.
    /// </summary>
    public class UIScreen : UIMenu
    {
    }
}
