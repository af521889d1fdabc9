using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_extra_time" (clip OOP_Extra_Time): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class OutOfMovesExtraTime : UIMenu
    {
    }
}
