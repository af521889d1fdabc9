using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class ColorMapFilter : Filter
	{
		BitmapData m_Map;

		public BitmapData Map
		{
			set { m_Map = value; }
		}

		public override FilterID ID
		{
			get { return FilterID.ColorMap; }
		}

		/// <summary>
		/// The id alone: the native player takes the map itself as a bitmap.
		/// </summary>
		public override byte[] ToByteArray()
		{
			return FilterData.ToByteArray(ID);
		}

		/// <summary>
		/// The setter stores the reference without checking it, so a null map is accepted.
		/// </summary>
		public ColorMapFilter(BitmapData map)
		{
			this.Map = map;
		}
	}
}
