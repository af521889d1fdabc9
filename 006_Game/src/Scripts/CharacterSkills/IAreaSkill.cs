namespace Game.Scripts.CharacterSkills
{
    /// <summary>
    /// A character skill that acts on an area of the board.
    /// </summary>
    public interface IAreaSkill
    {
    }
}
