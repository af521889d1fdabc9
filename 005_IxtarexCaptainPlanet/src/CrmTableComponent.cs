using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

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
		/// Applies the CRM's overrides of the table named as this one as it is read, before the
		/// derived table parses its rows: in each row whose IndexField equals a cell's CellRefValue,
		/// FieldToChange takes the cell's new value.
		/// </summary>
		protected override void OnTableRead()
		{
			IEnumerable<CRMTableChanger> tables = CaptainPlanet.Instance?.Changers.Values.SelectMany(database => database.TableChangers) ?? Enumerable.Empty<CRMTableChanger>();
			foreach (CRMTableChanger table in tables.Where(changer => changer.TableName == this.Name))
				foreach (CRMTableFieldChanger field in table.FieldChangers)
					foreach (CRMTableCell cell in field.TableCells)
						foreach (JObject row in this.Rows.Where(candidate => candidate[field.IndexField]?.ToString() == cell.CellRefValue))
							row[field.FieldToChange] = cell.CellNewValue as JToken ?? new JValue(cell.CellNewValue);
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
