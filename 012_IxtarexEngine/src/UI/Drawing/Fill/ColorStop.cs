using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Drawing.Fill
{
	/// <summary>
	/// Both members are write-only and pair a colour with a ratio.
	/// </summary>
	public struct ColorStop
	{
		public Color32 Color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Ratio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
