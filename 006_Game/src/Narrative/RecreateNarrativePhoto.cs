/*
 * On start, the component finds the campaign on its own game object and the map on the game object
 * that owns the campaign map art; RestorablePoi pairs a point of interest with the name of its
 * level root's mesh.
 */
using System.Collections.Generic;
using Game.Components;
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Narrative
{
    /**
    * RecreateNarrativePhoto
    */
    [Component("Narrative/RecreateNarrativePhoto", true)]
    public class RecreateNarrativePhoto : Component, IFastAccess
    {
        public bool InPhotoRetakeMode { get; private set; }

        private Map map;
        private Campaign campaign;
        private RestorablePoi poiToRestore;
        
        public override void OnStart()
        {
            base.OnStart();
            
            campaign = GameObject.GetComponent<Campaign>();
            
            var campaignMapArtHook = GameObject.GetComponent<CampaignMapArt>();
            // The map is not on this object; it is reached through the object that owns the map
            // art hook.
            var campaignMapArtHookGameObject = campaignMapArtHook.Owner as GameObject;
            
            map = campaignMapArtHookGameObject.GetComponent<Map>();
        }
        
        private void DeletePhotos(List<NarrativePhotoData> photos)
        {
        }
    }

    public class RestorablePoi
    {
        private readonly Poi poi;
        private readonly string meshName;

        public Poi Poi => poi;
        public string MeshName => meshName;
        
        public RestorablePoi(Poi poi)
        {
            this.poi = poi;
            // The name is read once, here, so MeshName keeps the mesh name the level root had at
            // construction.
            meshName = poi.Level.Root.RenderableMesh.MeshData.name;
        }
    }

}
