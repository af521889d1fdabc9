using Ixtarex.Engine;

namespace Game.Animation.FlyerAnimator
{
	/// <summary>
	/// Flies its object's flyer with the parameters it is given.
	/// </summary>
	public class FlyerAnimator : Component
	{
		public void Init(FlyerParameters parameters)
		{
			new FlyerAnimationController { Parameters = parameters }.StartFlyerFX();
		}
	}
}
