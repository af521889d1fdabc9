/*
 * Empty marker component with no fields or behaviour.
 */
namespace Game.Scripts.BrokenHeartMechanic
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;

    public class HeartTag : Component
    {
    }
}
