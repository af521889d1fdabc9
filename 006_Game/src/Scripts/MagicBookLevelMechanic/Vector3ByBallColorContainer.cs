/*
 * Registers, under the MagicBook mechanic path, the ball color container specialized to Vector3
 * values, reusing the color mixer's generic base.
 */
using Ixtarex.Engine;
using Game.Scripts.ColorMixerLevelMechanic;

namespace Game.Scripts.MagicBookLevelMechanic
{
    [Component("Scripts/LevelMechanics/MagicBook/Vector3ByBallColorContainer", false)]
    public class Vector3ByBallColorContainer : GenericValueByBallColorContainer<Vector3>
    {
    }
}
