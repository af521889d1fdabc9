using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_scaling_offer" (clip ScalingOfferPopup): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class ScalingOfferPopup : UIMenu
    {
    }
}
