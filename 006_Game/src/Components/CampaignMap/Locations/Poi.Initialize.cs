using System.Threading.Tasks;

namespace Game.Components.CampaignMap.Locations
{
    public partial class Poi
    {
        /// <summary>
        /// Readies the POI for its location; the factory awaits each POI in turn.
        /// </summary>
        public Task Initialize(LocationFactory factory)
        {
            State = BaseState;
            return Task.CompletedTask;
        }
    }
}
