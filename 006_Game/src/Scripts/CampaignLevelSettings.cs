using System.Collections.Generic;

namespace Game.Scripts
{
    /// <summary>
    /// A campaign level's settings that its conditions read: the tile tags a condition's tile type
    /// names, and the tile collection task that can add its amount to a tile condition.
    /// </summary>
    public class CampaignLevelSettings
    {
        /// <summary>
        /// The tile tags, by the name a condition chooses.
        /// </summary>
        public Dictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Whether the tile collection task is a second condition on its tile's counter.
        /// </summary>
        public bool TileCollectionTaskSecondCondition { get; set; }

        /// <summary>
        /// The tile tag the task collects.
        /// </summary>
        public string TileCollectionTask { private get; set; }

        /// <summary>
        /// The number of tiles the task adds to win.
        /// </summary>
        public int TileCollectionTaskNumForWin { get; set; }

        public string GetTileCollectionTask()
        {
            return TileCollectionTask;
        }
    }
}
