using System.Collections.Generic;
using Ixtarex.Engine.UI.Data.List;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// The data a list view binds to: a source reports each item added or removed with its index,
	/// and a mixer joins several lists into one.
	/// </summary>
	public class DataListSourceTests
	{
		[Fact]
		public void AMixerJoinsItsListsAndReportsWhatChanges()
		{
			var mixer = new ListsMixer<string>();
			var added = new List<string>();
			var removed = new List<string>();
			mixer.DataAdded += (sender, e) => added.Add(e.Data + "@" + e.Index);
			mixer.DataRemoved += (sender, e) => removed.Add(e.Data + "@" + e.Index);

			mixer.RegisterList("friends", new[] { "ann", "bob" });
			mixer.RegisterList("requests", new[] { "cy" });
			mixer.Add("dee");
			mixer.Insert(1, "eve");
			Assert.True(mixer.Remove("bob"));
			Assert.False(mixer.Remove("zed"));

			Assert.Equal(new[] { "ann", "eve", "cy", "dee" }, mixer);
			Assert.Equal(4, mixer.Size);
			Assert.Equal("cy", ((IDataListSource)mixer)[2]);
			Assert.Equal(new[] { "ann@0", "bob@1", "cy@2", "dee@3", "eve@1" }, added);
			Assert.Equal(new[] { "bob@2" }, removed);
		}
	}
}
