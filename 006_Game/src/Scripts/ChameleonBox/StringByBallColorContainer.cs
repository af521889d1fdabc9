/*
 * Registers a component that specialises GenericValueByBallColorContainer to string values and
 * adds no members of its own.
 */
using Game.Scripts.ColorMixerLevelMechanic;
using Ixtarex.Engine;

namespace Game.Scripts.ChameleonBox
{
    [Component("Scripts/LevelMechanics/ChameleonBox/StringByBallColorContainer")]
    public class StringByBallColorContainer : GenericValueByBallColorContainer<string>
    {
    }
}
