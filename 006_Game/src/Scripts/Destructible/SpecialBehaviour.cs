using Ixtarex.Engine;

namespace Game.Scripts.Destructible
{
    /// <summary>
    /// Marks a child of a destructible item that has a behaviour of its own: the item's health
    /// refresh leaves it as it is.
    /// </summary>
    public class SpecialBehaviour : Component
    {
    }
}
