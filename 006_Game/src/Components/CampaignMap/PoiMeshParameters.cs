using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Only setters are exposed; Default is one shared instance for every user.
    /// </summary>
    public class PoiMeshParameters
    {
        public static PoiMeshParameters Default { get; } = new PoiMeshParameters();

        bool unlocked;
        bool visible;

        public bool Unlocked
        {
            set => unlocked = value;
        }

        public bool Visible
        {
            set => visible = value;
        }
    }
}
