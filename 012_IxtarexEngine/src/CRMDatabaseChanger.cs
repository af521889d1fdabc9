/*
 * Turns a nested JSON object of table overrides into a tree of change descriptions: tables, then
 * index-and-field pairs, then cells. Top-level keys name tables, second-level keys have the form
 * "index.field", and third-level keys are the reference values whose cells get new values. For
 * example {"Units": {"id.hp": {"archer": 50}}} yields table Units with one field changer
 * (IndexField "id", FieldToChange "hp") holding one cell with reference "archer" and value 50. At
 * the table and field levels, entries whose value is not a JSON object are skipped.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One cell change: the reference value taken from its JSON key, the new value, and the
	/// operator to apply it with.
	/// </summary>
	public class CRMTableCell
	{
		private object cellNewValue;
		private string cellRefValue;
		private CellValueOperator cellOperator;

		public object CellNewValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return cellNewValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { cellNewValue = value; }
		}

		public string CellRefValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return cellRefValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { cellRefValue = value; }
		}

		public CellValueOperator Operator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return cellOperator; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { cellOperator = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CRMTableCell(string refValue, JToken jsonTableCell)
		{
			CellRefValue = refValue;
			// The constructor always assigns SET; nothing here chooses ADD or MUL.
			Operator = CellValueOperator.SET;
			JValue jsonValue = jsonTableCell as JValue;
			// A JValue is unwrapped to its raw CLR value, so an integer becomes a long and a
			// fraction a double; arrays and objects are kept as the JToken itself.
			CellNewValue = jsonValue != null ? jsonValue.Value : (object)jsonTableCell;
		}

		public enum CellValueOperator
		{
			SET = 0,
			ADD = 1,
			MUL = 2,
		}
	}

	/// <summary>
	/// Groups all cell changes for one field, together with the index field named in the same key.
	/// </summary>
	public class CRMTableFieldChanger
	{
		private string fieldToChange;
		private string indexField;
		private List<CRMTableCell> tableCells;

		public string FieldToChange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fieldToChange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { fieldToChange = value; }
		}

		public string IndexField
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return indexField; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { indexField = value; }
		}

		public List<CRMTableCell> TableCells
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tableCells; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { tableCells = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CRMTableFieldChanger(string idxField, string fieldChange, JObject jsonTableCells)
		{
			IndexField = idxField;
			FieldToChange = fieldChange;
			TableCells = new List<CRMTableCell>();

			// A null object leaves an empty, non-null TableCells list.
			if (jsonTableCells == null)
				return;

			foreach (JProperty cell in jsonTableCells.Properties())
				TableCells.Add(new CRMTableCell(cell.Name, cell.Value));
		}
	}

	public class CRMTableChanger
	{
		private static char fieldIndexSeparator = '.';
		private string tableName;
		private List<CRMTableFieldChanger> fieldChangers;

		public string TableName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tableName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { tableName = value; }
		}

		public List<CRMTableFieldChanger> FieldChangers
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fieldChangers; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { fieldChangers = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CRMTableChanger(string tablename, JObject jsonTable)
		{
			TableName = tablename;
			FieldChangers = new List<CRMTableFieldChanger>();

			if (jsonTable == null)
				return;

			foreach (JProperty field in jsonTable.Properties())
			{
				// The key must contain exactly one dot: "id.hp" splits into index "id" and field
				// "hp", while "hp" or "a.b.c" give one or three parts and are dropped without
				// error. Values that are not objects are dropped too.
				string[] parts = field.Name.Split(fieldIndexSeparator);
				JObject cells = field.Value as JObject;
				if (parts.Length == 2 && cells != null)
					FieldChangers.Add(new CRMTableFieldChanger(parts[0], parts[1], cells));
			}
		}
	}

	public class CRMDatabaseChanger
	{
		private List<CRMTableChanger> tableChangers = new List<CRMTableChanger>();

		public List<CRMTableChanger> TableChangers
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tableChangers; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { tableChangers = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CRMDatabaseChanger()
		{
		}

		/// <summary>
		/// With both constructors present, new CRMDatabaseChanger() binds to the parameterless one,
		/// since C# prefers the overload that needs no default argument; both leave an empty list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CRMDatabaseChanger(JObject overrideTables = null)
		{
			if (overrideTables != null)
				ParseTableChangers(overrideTables);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ParseTableChangers(JObject overrideTables)
		{
			if (overrideTables == null)
				return;

			// Changers are appended, not replaced: parsing twice, or meeting the same table name
			// twice, yields separate entries, so call Clear first to start over.
			foreach (JProperty table in overrideTables.Properties())
			{
				JObject jsonTable = table.Value as JObject;
				if (jsonTable != null)
					TableChangers.Add(new CRMTableChanger(table.Name, jsonTable));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			TableChangers.Clear();
		}
	}
}
