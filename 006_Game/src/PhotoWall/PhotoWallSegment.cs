using System.Collections.Generic;
using Game.DataTables;
using Game.Components;
using Game.Utils;

namespace Game.PhotoWall
{
    public class PhotoWallSegment
    {
        private IReadOnlyList<Story> Stories { get; }
        private string SegmentId { get; }
        private PhotoWallSegmentReward CompletitionReward { get; }

        public PhotoWallSegment(PhotoWallLocationData photoWallLocationData)
        {
            // Stories come from the current game state, one per photo data row.
            Stories = PhotoWall.CurrentGameState.GetStories(photoWallLocationData.PhotoDatas.BindToArray(story => new StoryData(story)));

            SegmentId = photoWallLocationData.ID;
            CompletitionReward = new PhotoWallSegmentReward(photoWallLocationData.RewardPoolTableName);
        }

        /// <summary>
        /// This is lazy, so visibility is read when the caller enumerates. Hidden stories produce
        /// no entry.
        /// </summary>
        public IEnumerable<PhotoWallEntry> GetEntries()
        {
            var progression = PhotoWall.CurrentGameState.GetComponent<Progression>();
            foreach (var story in Stories)
            {
                var isVisible = progression.GetStoryValue(story.StoryConfig, Flags.Visible);
                if (isVisible)
                {
                    yield return new PhotoWallEntry(story);
                }
            }
        }
    }
}
