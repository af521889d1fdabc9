using Game.DataTables;

namespace Game
{
    /// <summary>
    /// What a story of the photo wall is made from: the photo's row, its segment and its POI.
    /// </summary>
    public class StoryData
    {
        public PhotoWallSegmentData Photo { get; }

        public StoryData(PhotoWallSegmentData photo)
        {
            Photo = photo;
        }
    }
}
