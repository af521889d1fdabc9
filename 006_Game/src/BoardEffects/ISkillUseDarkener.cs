namespace Game.BoardEffects
{
    /// <summary>
    /// A board effect container that darkens itself while a character skill is being used.
    /// </summary>
    public interface ISkillUseDarkener
    {
        void EnableSkillDarken();

        void DisableSkillDarken();
    }
}
