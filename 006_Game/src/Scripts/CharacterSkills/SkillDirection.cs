namespace Game.CharacterSkills
{
    /// <summary>
    /// The direction in which a skill goes over the board, set on the skill, its delay calculator and
    /// the ordered shuffle.
    /// </summary>
    public enum SkillDirection
    {
    }
}
