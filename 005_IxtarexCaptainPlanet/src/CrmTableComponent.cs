using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.CaptainPlanet
{
	public class CrmTableComponent : TableComponent
	{
		/// <summary>
		/// Does nothing on refresh and does not call the base method.
		/// </summary>
		protected override void OnTableRefreshed()
		{
		}

		/// <summary>
		/// The table's raw values that fast access writes, by their place in the table.
		/// </summary>
		protected readonly List<object> protectedCrmData = new List<object>();

		/// <summary>
		/// The fast-access write that derived tables hand on to their base.
		/// </summary>
		public virtual void SetFastValue(int token, int level, object value)
		{
			this.FastSetFallback(token, level, value);
		}
	}
}
