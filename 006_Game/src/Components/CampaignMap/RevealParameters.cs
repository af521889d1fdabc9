using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Default and None are separate instances, so changing one leaves the other unchanged. A null
    /// EffectScale means no explicit scale.
    /// </summary>
    public class RevealParameters
    {
        public static RevealParameters Default { get; } = new RevealParameters();

        public static RevealParameters None { get; } = new RevealParameters();
        string effectPositionNode;

        float? effectScale = null;

        public string EffectPositionNode
        {
            set => effectPositionNode = value;
        }

        public float? EffectScale
        {
            set => effectScale = value;
        }
    }
}
