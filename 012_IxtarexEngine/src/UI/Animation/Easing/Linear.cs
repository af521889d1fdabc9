using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Linear curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Linear
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Linear()
		{

		}
	}
}
