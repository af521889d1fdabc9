using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_name_pass_recovery" (clip Recover_Email): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class IIPassRecover : UIMenu
    {
    }
}
