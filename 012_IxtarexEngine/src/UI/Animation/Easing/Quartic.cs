using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Quartic curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Quartic
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Quartic()
		{

		}
    }
}
