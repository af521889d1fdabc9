using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A character shown on the map.
    /// </summary>
    public class CharacterController : Component
    {
        /// <summary>
        /// Whether the character appears at a random spot of its slot.
        /// </summary>
        public bool RandomSpawn { get; set; }
    }
}
