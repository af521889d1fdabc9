using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_starterpack_offerALT" (clip
    /// StarterPackOfferPopupALT): a menu holding the clip registered with it.
    /// </summary>
    public class UIStarterPackPopupALT : UIMenu
    {
    }
}
