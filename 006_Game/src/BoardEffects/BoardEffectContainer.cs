using Ixtarex.Engine;

namespace Game.BoardEffects
{
    /// <summary>
    /// A level object that holds board effects; one that is an ISkillUseDarkener darkens itself
    /// while a character skill is used.
    /// </summary>
    public class BoardEffectContainer : Component
    {
    }
}
