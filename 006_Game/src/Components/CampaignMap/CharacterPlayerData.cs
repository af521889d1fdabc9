using Game.DataTables;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The player's own character, which is never saved as unlocked.
    /// </summary>
    public class CharacterPlayerData : CharacterData
    {
    }
}
