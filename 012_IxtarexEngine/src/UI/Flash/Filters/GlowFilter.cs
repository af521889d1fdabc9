/*
 * A blur filter that adds a glow colour, an inner-glow switch and a strength, all write-only.
 * ToByteArray packs these settings after the inherited blur amounts.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class GlowFilter : BlurFilter
	{
		Color32 m_Color;
		bool m_bInner;
		float m_fStrength;

		public Color32 Color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_Color = value;
			}
		}

		public bool InnerGlow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_bInner = value;
			}
		}

		public float Strength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_fStrength = value;
			}
		}

		public override FilterID ID
		{
			get { return FilterID.Glow; }
		}

		public override byte[] ToByteArray()
		{
			// The colour is written as four separate channel values, and the inner switch as 1 or
			// 0, after the ID and both blur values.
			return FilterData.ToByteArray(ID, BlurXValue, BlurYValue, m_Color.R, m_Color.G, m_Color.B, m_Color.A, m_fStrength, m_bInner ? 1 : 0);
		}
	}
}
