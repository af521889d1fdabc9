/*
 * Wraps one instantiated campaign location with its data, its POI list, an optional height-map
 * collider and regions that are built lazily. The constructor stores the data and an empty POI
 * list, builds the height map's quad tree when the object has a collider, and computes the bounds.
 * The first SetRegionsEnabled call builds one region per POI that needs one; every later call only
 * toggles mountain materials and those regions. Dispose disposes the regions and drops the
 * dictionary, so a following SetRegionsEnabled builds them again from whatever the POI list then
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using CampaignDataTable = Game.DataTables.CampaignDataTable;

namespace Game.Components.CampaignMap.Locations
{
    public class Location : IDisposable
    {
        readonly CampaignDataTable.LocationData locationData;
        readonly GameObject gameObject;
        readonly List<Poi> pois;
        readonly AxisBox2 locationBounds;

        /// <summary>
        /// Stays null when the location object has no LegacyMeshColliderComponent.
        /// </summary>
        LegacyMeshColliderComponent heightMap;
        Dictionary<Poi, Region> regions;

        public CampaignDataTable.LocationData LocationData => locationData;
        public GameObject GameObject => gameObject;
        public List<Poi> Pois => pois;
        public IEnumerable<Poi> BuildingPois => Pois.Where(poi => !(poi is Mountain));

        public AxisBox2 LocationBounds => locationBounds;

        public LegacyMeshColliderComponent HeightMap
        {
            get => heightMap;
            private set
            {
                // The field is swapped before the old collider is disposed, so a replaced collider
                // is released by this setter.
                var previous = heightMap;
                heightMap = value;
                previous?.Dispose();
            }
        }

        public Dictionary<Poi, Region> Regions
        {
            get => regions;
            private set => regions = value;
        }

        public Location(CampaignDataTable.LocationData locationData, GameObject locationObject)
        {
            this.locationData = locationData;
            gameObject = locationObject;
            pois = new List<Poi>();

            SetupHeightMap();

            // Starts from a fixed box with corners at ±95 on X and Z; its IsEmpty result decides
            // whether each area below replaces the box or is merged into it.
            float x0 = 95, x1 = -95, z0 = 95, z1 = -95;
            locationBounds = new AxisBox2(x0: x0, x1: x1, z0: z0, z1: z1);

            // Runs whenever HasModelArea has a value, whatever that value is; the background area
            // is then applied the same way on top of the result.
            if (this.locationData.HasModelArea.HasValue) locationBounds = locationBounds.IsEmpty ? this.locationData.ModelArea.Value : AxisBox2.Merge(locationBounds, this.locationData.ModelArea.Value);
            if (this.locationData.HasBackgroundArea.HasValue) locationBounds = locationBounds.IsEmpty ? this.locationData.BackgroundArea.Value : AxisBox2.Merge(locationBounds, this.locationData.BackgroundArea.Value);
        }

        void SetupHeightMap()
        {
            HeightMap = GameObject.GetComponent<LegacyMeshColliderComponent>();
            // The quad tree is only built when a collider was found.
            if (HeightMap == null) return;
            HeightMap.CreateQuadTree();
        }

        public void Dispose()
        {
            ClearRegions();
        }

        /// <summary>
        /// Builds the regions on the first call; after that only their Enabled flags and the
        /// mountain materials change.
        /// </summary>
        public void SetRegionsEnabled(bool value)
        {
            if (Regions == null) CreateRegions();
            foreach (var poi in Pois)
            {
                // A null POI counts as not needing a region, since the null-conditional falls back
                // to false.
                if (poi is Mountain || (poi?.IsRegionRequired ?? false))
                {
                    if (poi is Mountain)
                    {
                        foreach (var material in poi.POINode.GetComponents<MaterialComponent>())
                        {
                            // Materials using the "Lines" technique keep their current state.
                            if (material.Technique != "Lines")
                            {
                                material.Enabled = value;
                            }
                        }
                    }
                    else if (Regions.TryGetValue(poi, out var region))
                    {
                        // POIs whose region was skipped for lack of an asset have no entry and are
                        // left alone.
                        region.Enabled = value;
                    }
                }
            }
        }

        void CreateRegions()
        {
            Regions = new Dictionary<Poi, Region>();
            foreach (var poi in Pois)
            {
                if (poi?.IsRegionRequired ?? false)
                {
                    GameObject pObj = poi.POINode;
                    // Without an explicit node name, a POI node named "Fort" uses
                    // "Fort_effectPos".
                    string effectNodeName = poi.RegionParameters.EffectPositionNode ?? pObj.Name + "_effectPos";
                    // When the effect name is the POI node's own name, the region hangs from its
                    // parent; otherwise an existing child of that name is reused or a new child is
                    // created.
                    GameObject regionNode = pObj.Name.Equals(effectNodeName)
                        ? pObj.Parent
                        : pObj.GetChild(effectNodeName) ?? new GameObject(effectNodeName) { Parent = pObj };
                    // First throws when no mesh has a positive XZ area, so every POI that needs a
                    // region must have such a mesh.
                    AxisBox3 bounds = pObj.GetComponents<MeshComponent>().Where(m => m.BoundingBox.XZArea > 0).Select(m => m.BoundingBox).First();
                    // An EffectScale value overrides the size; null falls back to the mesh's XZ
                    // radius.
                    float effectRadius = poi.RegionParameters.EffectScale.GetValueOrDefault(bounds.XZRadius);
                    var regionAsset = LocationData.Regions.FirstOrDefault(r => r.RegionId == poi.RegionParameters.RegionPath);
                    if (regionAsset == null)
                    {
                        // An effect node created above for this POI stays in place even though no
                        // region is made.
                        continue;
                    }
                    var region = new Region(parent: regionNode, new Game.DataTables.AssetReference<GameObject>(regionAsset.RegionAsset), size: effectRadius);
                    MeshComponent cm = region.GameObject.GetComponents<MeshComponent>().FirstOrDefault(m => m.Name.EndsWith(".0"));
                    // With SizePivot 0 the region is raised by minus its mesh's lowest Y, so a
                    // Min.Y of -2 lifts it by 2 and its base sits on the node.
                    if (cm != null && poi.RegionParameters.SizePivot == 0)
                    {
                        AxisBox3 boundingBox = cm.BoundingBox;
                        region.GameObject.Transform.Position = region.GameObject.Transform.Position.AddY(-boundingBox.Min.Y);
                    }
                    region.IsUnlocked = true;
                    Regions[poi] = region;
                }
            }
        }

        void ClearRegions()
        {
            // The null check makes repeated Dispose calls do nothing.
            if (Regions != null)
            {
                foreach (var region in Regions)
                {
                    region.Value.Dispose();
                }
                Regions = null;
            }
        }

        /// <summary>
        /// The redirection that brought the map here.
        /// </summary>
        public LocationRedirection Redirection { get; set; }

        public IEnumerable<GameObject> NodesPOIs => Pois.Select(poi => poi.POINode);

        /// <summary>
        /// The location's POI data of that name; null when it has none.
        /// </summary>
        public CampaignDataTable.PoiData GetPOI(string name) => LocationData.Pois.FirstOrDefault(poi => poi.POI == name);

        /// <summary>
        /// Selects the POIs whose data equals the given entry; the result is empty when none match.
        /// </summary>
        public IEnumerable<Poi> GetNodePOIs(CampaignDataTable.PoiData poiData) => Pois.Where(poi => poi.POIData == poiData);

        /// <summary>
        /// Only switches other techniques off; materials that use the given technique are not
        /// enabled here.
        /// </summary>
        internal static void DisableOtherTechniques(GameObject gameObject, string technique)
        {
            foreach (var material in gameObject.GetComponents<MaterialComponent>())
            {
                if (material.Technique != technique)
                {
                    material.Enabled = false;
                }
            }
        }
    }
}
