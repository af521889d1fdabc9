/*
 * Registers, under the color mixer path, the generic ball color container specialized to Vector2
 * values.
 */
using Ixtarex.Engine;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/Vector2ByBallColorContainer", false)]
    public class Vector2ByBallColorContainer : GenericValueByBallColorContainer<Vector2>
    {
    }
}
