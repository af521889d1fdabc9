using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Services
{
	/// <summary>
	/// Table overrides from the CRM read as table, then "index.field", then row and new value;
	/// names that are not one index and one field, and values that are not objects, are skipped.
	/// </summary>
	public class CrmOverrideTests
	{
		[Fact]
		public void OverridesReadByTableFieldAndRowAndSkipMalformedEntries()
		{
			var overrides = JObject.Parse(@"{
				""Items"": { ""id.price"": { ""row7"": 10, ""row8"": [1, 2] }, ""price"": { ""row1"": 1 }, ""a.b.c"": { ""row1"": 1 }, ""id.name"": 3 },
				""NotATable"": 5
			}");

			var changer = new CRMDatabaseChanger(overrides);

			CRMTableChanger table = Assert.Single(changer.TableChangers);
			Assert.Equal("Items", table.TableName);
			CRMTableFieldChanger field = Assert.Single(table.FieldChangers);
			Assert.Equal("id", field.IndexField);
			Assert.Equal("price", field.FieldToChange);
			Assert.Equal(2, field.TableCells.Count);
			Assert.Equal("row7", field.TableCells[0].CellRefValue);
			Assert.Equal(10L, field.TableCells[0].CellNewValue);
			Assert.Equal(CRMTableCell.CellValueOperator.SET, field.TableCells[0].Operator);
			Assert.IsType<JArray>(field.TableCells[1].CellNewValue);

			changer.ParseTableChangers(overrides);
			Assert.Equal(2, changer.TableChangers.Count);
			changer.Clear();
			Assert.Empty(changer.TableChangers);
		}
	}
}
