/*
 * Registers an AreaBase subclass with no members as "Scripts/GoalArea".
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts
{
    [Component("Scripts/GoalArea", false)]
    public class GoalArea : AreaBase
    {
    }
}
