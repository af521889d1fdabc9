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

		/// <summary>
		/// Flies a flyer with the parameters to the target object and calls onEnd when its clip ends.
		/// </summary>
		public static void StartFlyer(FlyerParameters parameters, GameObject target, System.Action onEnd)
		{
			parameters.EndWorldPosition = new Game.Flyer.FlyerPosition(target);
			parameters.OnClipEnd = onEnd;
			new FlyerAnimationController { Parameters = parameters }.StartFlyerFX();
		}
	}
}
