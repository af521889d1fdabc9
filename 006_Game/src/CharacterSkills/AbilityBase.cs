namespace Game.CharacterSkills
{
    /// <summary>
    /// A skill that is an ability: it counts only while it is active.
    /// </summary>
    public abstract class AbilityBase : CharacterSkillBase
    {
        public abstract bool AbilityIsActive();
    }
}
