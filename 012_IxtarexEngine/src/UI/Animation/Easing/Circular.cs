using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Circular curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Circular
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Circular()
		{

		}
	}
}
