/*
 * Blur filter that holds horizontal and vertical amounts, 4 each by default, which ToByteArray
 * writes after the Blur id. The public properties are write-only, and subclasses read the amounts
 * through BlurXValue and BlurYValue.
 */
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class BlurFilter : Filter
	{
		float m_BlurX;
		float m_BlurY;

		public override FilterID ID
		{
			get { return FilterID.Blur; }
		}		

		public BlurFilter(float blurx = 4, float blury = 4)
		{
			this.BlurX = blurx;
    	this.BlurY = blury;
		}

		internal BlurFilter(FilterData data)
		{
			// Data tagged with any other id is ignored, and both amounts stay 0.
			if (data.dataType == FilterID.Blur)
			{
				this.BlurX = data.float_0;
				this.BlurY = data.float_1;
			}
		}

		public float BlurX
		{
			set {m_BlurX = value; }
		}

		public float BlurY
		{
			set { m_BlurY = value; }
		}

		public override byte[] ToByteArray()
		{
			return FilterData.ToByteArray(ID, m_BlurX, m_BlurY);
		}

		/// <summary>
		/// The blur's values, for the filters that add theirs after them.
		/// </summary>
		internal float BlurXValue => m_BlurX;

		internal float BlurYValue => m_BlurY;
	}
}
