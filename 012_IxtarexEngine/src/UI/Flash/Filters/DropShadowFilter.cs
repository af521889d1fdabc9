/*
 * Drop-shadow filter that adds colour, angle, distance, strength and inner and hide flags to the
 * blur, all of them write-only. With no constructor of its own it gets BlurFilter's default
 * amounts of 4 and 4, and the other fields start at zero or false.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class DropShadowFilter : BlurFilter
	{
		float m_Angle;
		float m_Distance;
		bool m_bInner;
		bool m_bHideObject;
		float m_fStrength;
		Color32 m_Color;

		public Color32 Color
		{
			set { m_Color = value; }
		}

		public float Angle
		{
			set { this.m_Angle = value; }
		}

		public float Distance
		{
			set { this.m_Distance = value; }
		}

		public bool InnerShadow
		{
			set { this.m_bInner = value; }
		}

		public bool HideObject
		{
			set { this.m_bHideObject = value; }
		}

		public float Strength
		{
			set { this.m_fStrength = value; }
		}

		public override FilterID ID
		{
			get { return FilterID.DropShadow; }
		}

		public override byte[] ToByteArray()
		{
			// The blur amounts come first, then the colour channels, strength, the inner flag as 1
			// or 0, angle, distance and the hide flag as 1 or 0.
			return FilterData.ToByteArray(ID, BlurXValue, BlurYValue, m_Color.R, m_Color.G, m_Color.B, m_Color.A, m_fStrength, m_bInner ? 1 : 0, m_Angle, m_Distance, m_bHideObject ? 1 : 0);
		}
	}
}
