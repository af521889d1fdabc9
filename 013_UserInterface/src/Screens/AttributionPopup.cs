using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_attribution_popup" (clip AttributionPopup): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class AttributionPopup : UIMenu
    {
    }
}
