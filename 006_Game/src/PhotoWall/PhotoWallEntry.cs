/*
 * Holds one row of the photo wall: a pair of stories, a segment reward, a bare segment id, or a
 * single left story, depending on which constructor builds it.
 */
namespace Game.PhotoWall
{
    public class PhotoWallEntry
    {
        public readonly Story Left;
        public readonly Story Right;

        public readonly PhotoWallSegmentReward Reward;

        public readonly string SegmentId;

        /// <summary>
        /// Derived rather than stored: true only when the reward constructor ran with a non-null
        /// reward.
        /// </summary>
        public bool IsReward => Reward != null;

        public bool IsSegmentName { get; private set; }

        public PhotoWallEntry(string segmentId, Story left, Story right)
        {
            SegmentId = segmentId;
            Left = left;
            Right = right;
        }

        public PhotoWallEntry(string segmentId, PhotoWallSegmentReward reward)
        {
            SegmentId = segmentId;
            Reward = reward;
        }

        /// <summary>
        /// Leaves Left, Right and Reward null, so IsReward is false.
        /// </summary>
        public PhotoWallEntry(string segmentId)
        {
            SegmentId = segmentId;
        }

        /// <summary>
        /// A single story, on the left; the segment's pages and the bonus make these.
        /// </summary>
        public PhotoWallEntry(Story story)
        {
            Left = story;
        }
    }
}
