namespace Game.Scripts.CharacterSkills
{
    /// <summary>
    /// A skill whose character stands on the board: its flyers take their template from the
    /// character's first neighbour tile.
    /// </summary>
    public abstract class BattlefieldSkill : CharacterSkill
    {
    }
}
