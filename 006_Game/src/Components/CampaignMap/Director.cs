using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Runs the map's narratives and the background movies of its facilities.
    /// </summary>
    public class Director : Component
    {
        /// <summary>
        /// The narrative running and the POI object it runs at.
        /// </summary>
        public (string Id, GameObject PoiObject) Narrative { get; private set; }

        /// <summary>
        /// The movie playing (null for none) and its volume.
        /// </summary>
        public (string Name, float VolumeInDB) Movie { get; private set; }

        public void ChangeNarrative(string narrativeId, GameObject poiObject) => Narrative = (narrativeId, poiObject);

        public void PlayMovieFromPool(string movie, float volumeInDB) => Movie = (movie, volumeInDB);
    }
}
