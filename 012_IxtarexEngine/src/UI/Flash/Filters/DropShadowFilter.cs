using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Utils;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	/// <summary>
	/// With no constructor of its own, it gets BlurFilter's defaults of 4 by 4, and every shadow
	/// setting starts at zero or false.
	/// </summary>
	public class DropShadowFilter : BlurFilter
	{
		float m_Angle;
		float m_Distance;
		bool m_bInner;
		bool m_bHideObject;
		float m_fStrength;

		public Color32 Color
		{
			set { }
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
	}
}
