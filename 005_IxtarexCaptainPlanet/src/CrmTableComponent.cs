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
	}
}
