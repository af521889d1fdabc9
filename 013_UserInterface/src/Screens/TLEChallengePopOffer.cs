using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_tle_challenge_pop_offer" (clip
    /// TLE_Challenge_PopOffer): a menu holding the clip registered with it.
    /// </summary>
    public class TLEChallengePopOffer : UIMenu
    {
    }
}
