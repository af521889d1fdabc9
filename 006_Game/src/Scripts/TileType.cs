namespace Game.Scripts
{
    /// <summary>
    /// The tile types a level's conditions name.
    /// </summary>
    public static class TileType
    {
        /// <summary>
        /// The type of the captain's skill controller, which a level can ask to collect.
        /// </summary>
        public const string skillCaptainController = "skillCaptainController";
    }
}
