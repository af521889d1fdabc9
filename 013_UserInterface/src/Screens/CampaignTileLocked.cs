using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_campaign_tile_locked" (clip
    /// Campaign_Tile_Locked): a menu holding the clip registered with it.
    /// </summary>
    public class CampaignTileLocked : UIMenu
    {
    }
}
