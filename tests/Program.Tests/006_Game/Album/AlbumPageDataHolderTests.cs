using System.Linq;
using Game.Album;
using Game.Characters;
using Game.Components;
using Game.DataTables;
using Game.Scripts.Events;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Album
{
	/// <summary>
	/// The album's pages, rebuilt by the command that shows the album from the character table
	/// in a started campaign: the humans, then the minions of every kind on pages tagged as the
	/// first kind, then one page for each event character; each page shows the title and photo of
	/// its type from the album table.
	/// </summary>
	[Collection("Start")]
	public class AlbumPageDataHolderTests
	{
		[Fact]
		public void PagesListTheHumansThenTheMinionsThenEachEventCharacterWithTheirTypesTitle()
		{
			GameRun.InWorld(application =>
			{
				DataTableTests.AddTable<CharacterDataTable>(application, @"[
					{ ""Id"": ""anna"", ""CharacterType"": ""TypeHuman"" },
					{ ""Id"": ""minion1"", ""CharacterType"": ""TypeMinion01"" },
					{ ""Id"": ""jack"", ""CharacterType"": ""TypeHuman"", ""TLE"": ""halloween"" },
					{ ""Id"": ""minion3"", ""CharacterType"": ""TypeMinion03"" },
					{ ""Id"": ""elsa"", ""CharacterType"": ""TypeHuman"" } ]");
				DataTableTests.AddTable<AlbumPageDataTable>(application, @"[
					{ ""Id"": ""TypeHuman"", ""LocId"": ""AlbumPageHumans"", ""PhotoId"": ""humans.png"" },
					{ ""Id"": ""TypeMinion01"", ""LocId"": ""AlbumPageMinions"", ""PhotoId"": ""minions.png"" } ]");
				DataTableTests.AddTable<CampaignDataTable>(application, "[]");
				DataTableTests.AddTable<NarrativeDataTable>(application, "[]");
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<EventManager>();
				player.AddComponent<Progression>();
				player.AddComponent<CharacterManager>();
				var album = player.AddComponent<AlbumPageDataHolder>();

				new global::UserInterface.MainMenuCommands.ShowAlbumScreen().Execute();

				Assert.Equal(new[] { "anna elsa", "minion1 minion3", "jack" },
					album.AlbumPages.Select(page => string.Join(" ", page.CharactersOnPage.Select(character => character.Id))));
				Assert.Equal(new[] { 0, 1, 2 }, album.AlbumPages.Select(page => page.Order));
				Assert.Equal(new[] { "AlbumPageHumans", "AlbumPageMinions", "AlbumPageHumans" }, album.AlbumPages.Select(page => page.LocalizationId));
				Assert.Equal("minions.png", album.AlbumPages[1].PhotoId);
			});
		}
	}
}
