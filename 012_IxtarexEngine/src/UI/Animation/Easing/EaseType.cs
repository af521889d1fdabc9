namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// The easing curves that EasingExtensions maps to a Tween.EaseDelegate.
	/// </summary>
	public enum EaseType
	{
		/// <summary>
		/// Numeric values follow declaration order, so new members go at the end to keep stored or
		/// serialized values valid.
		/// </summary>
		BackIn,
		BackOut,
		BackInOut,
		BounceIn,
		BounceOut,
		BounceInOut,
		CircularIn,
		CircularOut,
		CircularInOut,
		ElasticIn,
		ElasticOut,
		ElasticInOut,
		ExponentialIn,
		ExponentialOut,
		ExponentialInOut,
		LinearIn,
		LinearOut,
		LinearInOut,
		QuadraticIn,
		QuadraticOut,
		QuadraticInOut,
		QuarticIn,
		QuarticOut,
		QuarticInOut,
		QuinticIn,
		QuinticOut,
		QuinticInOut,
		SineIn,
		SineOut,
		SineInOut,
		CubicIn,
		CubicOut,
		CubicInOut,
	}
}
