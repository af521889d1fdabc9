using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_bundle_offer_discount" (clip
    /// ChapterBundleFTUEOfferPopup): a menu holding the clip registered with it.
    /// </summary>
    public class ChapterBundleFTUEOfferPopup : UIMenu
    {
    }
}
