/*
 * Component that, when it starts, sets its object's local position to IntroPosition; IntroPosition
 * must be set before OnStart runs.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game.Animation.FlyerAnimator
{
    [MakeFastAccess]
    public class IntroPositionSetter : Component, IFastAccess
    {
        public Vector3 IntroPosition
        {
            private get;
            set;
        }

        public override void OnStart()
        {
            GameObject.LocalPosition = IntroPosition;
        }
    }
}
