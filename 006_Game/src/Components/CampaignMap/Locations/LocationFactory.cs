/*
 * Creates a Location from its table entry in a fixed order: instantiate the prefab under the map
 * parent, wrap it, await each POI's Initialize with this factory one at a time, then enable its
 * regions. Cancellation is checked after instantiation and after each POI.
 */
using System;
using System.Threading.Tasks;
using Ixtarex.Engine;
using System.Threading;
using CampaignDataTable = Game.DataTables.CampaignDataTable;
using NarrativeStep = Game.DataTables.NarrativeStep;
using NarrativeTable = Game.DataTables.NarrativeTable;

namespace Game.Components.CampaignMap.Locations
{
    public class LocationFactory
    {
        readonly World world;
        readonly GameObject mapParent;

        public World World => world;
        public GameObject MapParent => mapParent;
        public Campaign Campaign { get; private set; }

        public LocationFactory(World world, GameObject mapParent)
        {
            this.world = world;
            this.mapParent = mapParent;
        }

        public async Task<Location> CreateLocation(CampaignDataTable.LocationData location, CancellationToken ct)
        {
            var locationObject = await this.world.InstantiatePrefab(location.LocationAsset.Prefab, mapParent, preload: false, ct: ct);

            // Throws before the Location is built if cancellation was requested during
            // instantiation.
            ct.ThrowIfCancellationRequested();

            var result = new Location(location, locationObject);
            await CreatePois(result, ct);
            // Regions are enabled last because CreateRegions reads each POI's node and region
            // parameters.
            this.SetRegionsOnLocation(result);

            return result;
        }

        private async Task CreatePois(Location location, CancellationToken ct)
        {
            // Each Initialize is awaited before the next one starts.
            foreach (var poi in location.Pois)
            {
                await CreatePoi(poi);
                ct.ThrowIfCancellationRequested();
            }
        }

        private async Task CreatePoi(Poi poi)
        {
            await poi.Initialize(this);
        }

        void SetRegionsOnLocation(Location location)
        {
            location.SetRegionsEnabled(true);
        }
    }
}
