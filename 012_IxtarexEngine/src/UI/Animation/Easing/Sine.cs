using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Sine curve; its EaseIn, EaseOut and EaseInOut must match Tween.EaseDelegate.
    /// </summary>
    public class Sine
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Sine()
		{

		}
    }
}
