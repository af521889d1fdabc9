using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Cubic curve; EasingExtensions has no entry for it, so no EaseType reaches it.
    /// </summary>
    public class Cubic
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Cubic()
		{

		}
    }
}
