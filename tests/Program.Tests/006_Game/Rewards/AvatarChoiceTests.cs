using System.Linq;
using Game.DataTables;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G29: the avatars the player may choose from are the avatar table's rows that are enabled, in
	/// the table's order.
	/// </summary>
	[Collection("Start")]
	public class AvatarChoiceTests
	{
		[Fact]
		public void G29_TheAvatarsToChooseFromAreTheTablesEnabledRows()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<AvatarDataTable>(application, @"[
					{ ""Id"": ""fox"", ""FileName"": ""fox.png"", ""Type"": 1, ""Enable"": true },
					{ ""Id"": ""owl"", ""FileName"": ""owl.png"", ""Type"": 1, ""Enable"": false },
					{ ""Id"": ""cat"", ""FileName"": ""cat.png"", ""Type"": 2, ""Enable"": true } ]");

				Assert.Equal(3, table.AvatarDatas.Count);
				Assert.Equal(new[] { "fox", "cat" }, table.EnabledAvatars.Select(avatar => avatar.Id));
			});
		}
	}
}
