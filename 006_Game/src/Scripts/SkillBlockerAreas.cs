using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks the object of a level that holds the areas character skills don't reach.
    /// </summary>
    [Component("Scripts/SkillBlockerAreas")]
    public class SkillBlockerAreas : Component
    {
    }
}
