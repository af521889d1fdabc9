/*
 * Turns a campaign location into the ordered list of photo wall entries. The constructor stores
 * the location id first, then builds one PhotoWallSegment per photo wall and flattens their
 * visible entries. It appends a single bonus entry and numbers the result from 0. The segment name
 * template is built from LocationId in the same pass, so LocationId must be set before
 * InitializeStories runs.
 */
using Game.DataTables;
using Game.Utils;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Game.PhotoWall
{
    public class PhotoWallPage
    {
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
        public List<string> RopeTemplates { get; private set; }

        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
        public string RewardTemplate { get; private set; }

        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
        public string SegmentNameTemplate { get; private set; }

        public string LocationId { set; [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] get; }

        public IReadOnlyList<IndexedValue<int,PhotoWallEntry>> Entries { [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] get; }

        public PhotoWallPage(CampaignDataTable.LocationData location)
        {
            LocationId = location.Id;
            Entries = InitializeStories(location.PhotoWallsData);
        }

        private IReadOnlyList<IndexedValue<int, PhotoWallEntry>> InitializeStories(List<PhotoWallLocationData> photoWalls)
        {
            IReadOnlyList<PhotoWallSegment> segments = photoWalls.ConvertAll(photoWallData => new PhotoWallSegment(photoWallData));
            ConstructSegmentNameTemplate();

            // Visibility is read here, because segment entries are produced lazily and ToList
            // forces them. For example, two segments with 3 and 2 visible stories give indices 0
            // to 4, and the bonus entry gets 5.
            return segments.SelectMany(segment => segment.GetEntries()).Concat(GetBonusStory()).Select((entry, index) => new IndexedValue<int, PhotoWallEntry>(index, entry)).ToList();
        }

        private List<PhotoWallEntry> GetBonusStory()
        {
            var list = new PhotoWallEntry(new ExclamationStory());
            return new List<PhotoWallEntry> { list };
        }

        private void ConstructSegmentNameTemplate()
        {
            // The location id follows the semicolon, so an id harbor yields
            // Textures/{{0}}photo_wall_{{1}};harbor.
            SegmentNameTemplate = "Textures/{{0}}photo_wall_{{1}};" + $"{LocationId}";
        }
    }
}
