using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Back curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Back
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Back()
		{

		}
	}
}
