using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	/// <summary>
	/// Derives from BlurFilter. All three properties here are write-only.
	/// </summary>
	public class GlowFilter : BlurFilter
	{
		public Color32 Color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool InnerGlow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Strength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
