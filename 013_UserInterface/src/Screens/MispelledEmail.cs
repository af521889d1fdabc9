using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_mispelled_email" (clip Mispelled): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class MispelledEmail : UIMenu
    {
    }
}
