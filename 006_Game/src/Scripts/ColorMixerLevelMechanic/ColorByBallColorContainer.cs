/*
 * Registers, under the color mixer path, the generic ball color container specialized to Color
 * values.
 */
using Ixtarex.Engine;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/ColorByBallColorContainer", false)]
    public class ColorByBallColorContainer : GenericValueByBallColorContainer<Color>
    {
    }
}
