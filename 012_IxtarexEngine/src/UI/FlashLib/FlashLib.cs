using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.UI.FlashLib
{
	/// <summary>
	/// The native Flash library's own entry points.
	/// </summary>
	public static class FlashLib
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void FlashLib_TouchManagerCreate();

		/// <summary>
		/// Makes the native touch manager that a stage's touches go through.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TouchManagerCreate()
		{
			FlashLib_TouchManagerCreate();
		}
	}
}
