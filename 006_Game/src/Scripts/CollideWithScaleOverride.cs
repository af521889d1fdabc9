/*
 * A component that holds only a CollideWithScale value, set through its component property; it has
 * no behaviour of its own.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts
{
    public class CollideWithScaleOverride : Component, IFastAccess
    {
        [ComponentProperty("CollideWithScale", ComponentProperty.Usage.Static, 0, 2, 1)]
        public float CollideWithScale { set; private get; }
    }
}
