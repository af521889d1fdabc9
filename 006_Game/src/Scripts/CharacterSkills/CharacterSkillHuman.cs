namespace Game.CharacterSkills
{
    /// <summary>
    /// A character's skill as the player uses it on the board.
    /// </summary>
    public abstract class CharacterSkillHuman : CharacterSkillBase
    {
    }
}
