using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The reveal settings of the campaign map's effects.
    /// </summary>
    public class CampaignRevealParameters : Component
    {
        public RevealParameters poi = RevealParameters.Default;
    }
}
