using Game.DataTables;

namespace Game.Components
{
    /// <summary>
    /// A move of the campaign map to a destination location, chained to the move before it.
    /// </summary>
    public class LocationRedirection
    {
        public LocationRedirection(CampaignDataTable.LocationData destination, LocationRedirection prevRedirection = null)
        {
            Destination = destination;
            PrevRedirection = prevRedirection;
        }

        public CampaignDataTable.LocationData Destination { get; }

        public LocationRedirection PrevRedirection { get; }
    }
}
