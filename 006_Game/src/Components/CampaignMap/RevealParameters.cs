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
            get => effectPositionNode;
            set => effectPositionNode = value;
        }

        public float? EffectScale
        {
            get => effectScale;
            set => effectScale = value;
        }

        /// <summary>
        /// The id of the location's region asset placed at the effect node; null when there is
        /// none.
        /// </summary>
        public string RegionPath { get; set; }

        /// <summary>
        /// 0 sets the region's base on the node; otherwise the region is centred on it.
        /// </summary>
        public int SizePivot { get; set; }
    }
}
