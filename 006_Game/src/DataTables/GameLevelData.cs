using System.Collections.Generic;

namespace Game.DataTables
{
    /// <summary>
    /// The game's levels as the level table last built them.
    /// </summary>
    public class GameLevelData
    {
        public static GameLevelData Instance { get; } = new GameLevelData();

        public List<LevelData> Levels { get; private set; }

        public List<PostProgressPatternData> PostProgressPatterns { get; private set; }

        /// <summary>
        /// The number of the table's own levels, the tutorial levels not counted.
        /// </summary>
        public int OfficialLevelCount { get; private set; }

        /// <summary>
        /// Whether Levels starts with the tutorial levels.
        /// </summary>
        public bool HasTutorial { get; private set; }

        public void InitLevels(List<LevelData> levels, List<PostProgressPatternData> postProgressPatterns, int officialLevelCount, bool hasTutorial)
        {
            (Levels, PostProgressPatterns) = (levels, postProgressPatterns);
            (OfficialLevelCount, HasTutorial) = (officialLevelCount, hasTutorial);
        }
    }
}
