using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_stage_offer" (clip OOP_Nextlevel): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class OutOfMovesNextLevel : UIMenu
    {
    }
}
