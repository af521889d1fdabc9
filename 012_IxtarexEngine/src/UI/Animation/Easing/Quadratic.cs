using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Quadratic curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Quadratic
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Quadratic()
		{

		}
	}
}
