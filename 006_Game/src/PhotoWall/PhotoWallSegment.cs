/*
 * Groups the stories of one photo wall and yields those currently visible. The constructor
 * resolves the stories through GameState from the wall's photo data and loads the completion
 * reward pool. GetEntries is lazy, so the Visible flag is read from Progression each time the
 * sequence is enumerated, not at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Characters;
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
            Stories = GameState.Instance.GetStories(photoWallLocationData.PhotoDatas.Select(story => new StoryData(story)).ToArray());

            SegmentId = photoWallLocationData.SegmentId;
            CompletitionReward = new PhotoWallSegmentReward(photoWallLocationData.RewardPool);
        }

        public IEnumerable<PhotoWallEntry> GetEntries()
        {
            var progression = GameState.Instance.GetComponent<Progression>();
            foreach (var story in Stories)
            {
                var isVisible = progression.GetStoryValue(story.StoryConfig, Flags.Visible);
                // Hidden stories are skipped, so entry indices count only visible ones.
                if (isVisible)
                {
                    yield return new PhotoWallEntry(story);
                }
            }
        }
    }
}
