using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Bounce curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Bounce
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Bounce()
		{

		}
	}
}
