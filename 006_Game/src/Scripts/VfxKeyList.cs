namespace Game.Scripts
{
    /// <summary>
    /// The keys of the visual effects the board plays.
    /// </summary>
    public static class VfxKeyList
    {
        public const string VFX_Skill_CaptainShuffle_Cast = "VFX_Skill_CaptainShuffle_Cast";
        public const string VFX_Skill_DwarfShuffle_Cast = "VFX_Skill_DwarfShuffle_Cast";
        public const string PARTICLES_UI_CaptainSelect_Icon_FS = "PARTICLES_UI_CaptainSelect_Icon_FS";
    }
}
