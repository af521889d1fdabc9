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
    }
}
