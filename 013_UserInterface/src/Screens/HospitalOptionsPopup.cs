using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_align_character" (clip HospitalOptionsPopup):
    /// a menu holding the clip registered with it.
    /// </summary>
    public class HospitalOptionsPopup : UIMenu
    {
    }
}
