using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;

namespace Game.Utils.Transitioning
{
	/// <summary>
	/// Tweens of material parameters.
	/// </summary>
	public static class MaterialInterpolation
	{
		/// <summary>
		/// A float moving from the parameter's value to the target; the caller writes it to the parameter.
		/// </summary>
		public static Floater TweenParameter(IMaterialParameter parameter, float target, Time duration, Tween.EaseDelegate easing)
		{
			return Floater.ToValue(parameter.GetFloat(), target, duration).Easing(easing);
		}
	}
}
