using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Quintic curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Quintic
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Quintic()
		{

		}
    }
}
