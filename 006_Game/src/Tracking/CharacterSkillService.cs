namespace Game.Tracking
{
    /// <summary>
    /// Whether the character's power-up can be used now.
    /// </summary>
    public class CharacterSkillService
    {
        public static CharacterSkillService instance { get; } = new CharacterSkillService();

        public bool CanUsedPowerUp { get; set; }
    }
}
