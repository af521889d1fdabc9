using Game.DataTables;

namespace Game.Levels
{
    /// <summary>
    /// Read-only description of one level, fixed at construction.
    /// </summary>
    public class LevelInfo
    {
        public LevelData Data { get; }
        public string Path { get; }
        public LevelType Type { get; }
        public int Number { get; }

        /// <summary>
        /// The name of the level's line: its type's.
        /// </summary>
        public string Line => Type.ToString();

        /// <summary>
        /// The main-menu scene, and a level of the campaign (the progress line).
        /// </summary>
        public bool IsMainMenu => Type == LevelType.MainMenu;
        public bool IsProgress => Type == LevelType.Main;

        public LevelInfo(LevelData data, string path, LevelType type, int number)
        {
            Data = data;
            Path = path;
            Type = type;
            Number = number;
        }
    }
}
