using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	/// <summary>
	/// Elastic curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
	/// </summary>
	public class Elastic
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Elastic()
		{

		}
	}
}
