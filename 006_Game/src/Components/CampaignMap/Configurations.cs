using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The configuration of the level being played.
    /// </summary>
    public class Configurations : Component
    {
        public GameObject CurrentLevel { get; set; }
    }
}
