using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Unlocked and Visible are set-only; Default is one shared instance for every user.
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

        /// <summary>
        /// The POI mesh's look before and after its customization.
        /// </summary>
        public PoiMeshState initialState = new PoiMeshState();
        public PoiMeshState finalState = new PoiMeshState();
    }
}
