/*
 * A member-less class that FlyerParameters holds and passes along by reference.
 */
namespace Game.Animation.FlyerAnimator
{
    public class AnimationPathDirectionByNameContainer
    {
    }
}
