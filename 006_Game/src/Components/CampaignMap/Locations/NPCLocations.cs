using Game.DataTables;

namespace Game.Components.CampaignMap.Locations
{
    /// <summary>
    /// The map's characters' places: the event headquarters' narrative, whose trigger opens the
    /// adventure the map goes back to when an event is removed.
    /// </summary>
    public static class NPCLocations
    {
        public static class NPC_TLE_HQ
        {
            public const string Id = nameof(NPC_TLE_HQ);

            public static class Narrative
            {
                public static class AdventureTrigger
                {
                    public static Adventure Adventure { get; } = new Adventure();
                }
            }
        }
    }
}
