using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_time_limited_stage_offer" (clip
    /// TimeLimitedStageOffer): a menu holding the clip registered with it.
    /// </summary>
    public class TimeLimitedStageOfferPopup : UIMenu
    {
    }
}
