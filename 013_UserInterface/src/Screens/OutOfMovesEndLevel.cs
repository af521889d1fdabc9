using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_end_offer" (clip OOP_Endlevel): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class OutOfMovesEndLevel : UIMenu
    {
    }
}
