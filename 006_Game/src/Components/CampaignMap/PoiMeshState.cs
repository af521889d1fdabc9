using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A look of a POI mesh: the template it is made from and how long the change to it takes,
    /// in seconds.
    /// </summary>
    public class PoiMeshState
    {
        public GameObject Template { get; set; }

        public float Duration { get; set; }
    }
}
