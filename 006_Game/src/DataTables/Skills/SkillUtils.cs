namespace Game.DataTables.Skills
{
    /// <summary>
    /// The skill types that each skill's data reports as its UI_SkillType.
    /// </summary>
    public static class SkillUtils
    {
        public const string ColorClearSkillType = "ColorClear";
        public const string GenerateTileSkillType = "GenerateTile";
        public const string PaintSkillType = "Paint";
        public const string PopSkillType = "Pop";
        public const string SeekerSkillType = "Seeker";
        public const string ShuffleSkillType = "Shuffle";

        /// <summary>
        /// Reads "name:score" entries (the skills' REQUIREMENT_ID_DELIMITER form): the first entry's
        /// score is rank 1, the second's rank 2 (rank 1 again when there is no second).
        /// </summary>
        public static (float rank1Score, float rank2Score) GetTileScoresFromName(System.Collections.Generic.List<string> names)
        {
            float Score(string text)
            {
                var parts = text.Split(LevelConstants.REQUIREMENT_ID_DELIMITER);
                return float.TryParse(parts[parts.Length - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var score) ? score : 0f;
            }
            var rank1 = names.Count > 0 ? Score(names[0]) : 0f;
            return (rank1, names.Count > 1 ? Score(names[1]) : rank1);
        }
    }
}
