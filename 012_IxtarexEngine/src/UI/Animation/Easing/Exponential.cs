using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Exponential curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Exponential
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Exponential()
		{

		}
	}
}
