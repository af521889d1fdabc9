using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Data.List;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A list view's children are its items; setting the selected indexes deselects the others and
	/// selects the new ones, and a new item is handed its entry of the data source.
	/// </summary>
	public class ListViewTests
	{
		[Fact]
		public void ChildrenBecomeItemsAndTheSelectionFollowsTheSelectedIndexes()
		{
			var list = new ListView();
			var data = new List<object>();
			list.ItemData += (sender, e) => data.Add(e.Data);
			list.DataSource = new DataListSource<string>(new[] { "a", "b", "c" });
			var deselected = new List<int>();
			list.ItemDeselect += (sender, e) => deselected.Add(e.ItemIndex);

			for (int i = 0; i < 3; i++)
				list.AddChild(new Sprite());

			Assert.Equal(new object[] { "a", "b", "c" }, data);
			Assert.Same(list.GetChildAt(2), list.GetItemAt(2));
			Assert.Null(list.GetItemAt(3));
			Assert.Equal(new[] { 0, 1, 2 }, list.selectedIndexes);

			list.SelectedIndexes = new[] { 1 };
			Assert.Equal(new[] { 1 }, list.selectedIndexes);
			Assert.Equal(new[] { 2, 0 }, deselected);

			list.SelectedIndexes = null;
			Assert.Empty(list.selectedIndexes);
		}
	}
}
