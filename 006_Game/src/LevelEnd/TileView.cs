namespace Game.LevelEnd
{
    /// <summary>
    /// How the board's tiles are shown.
    /// </summary>
    public class TileView
    {
        /// <summary>
        /// The switches shared by all tile views.
        /// </summary>
        public class Utility
        {
            public static Utility Instance { get; } = new Utility();

            /// <summary>
            /// Whether tiles may be shaken loose; the level end turns it off.
            /// </summary>
            public bool CanDestabilize { get; set; } = true;
        }
    }
}
