using System.Linq;
using Game.Characters;
using Game.Components;
using Game.Inventories;
using Game.DataTables;
using Game.Levels;
using Game.Scripts;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Characters
{
	/// <summary>
	/// G06: the character selector of a level that lets the player choose puts the player's
	/// unlocked characters in its carousel when the level starts, centred on the first.
	/// </summary>
	[Collection("Start")]
	public class CharacterSelectorTests
	{
		[Fact]
		public void AtLevelStartTheCarouselHoldsTheUnlockedCharactersCentredOnTheFirst()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<CharacterDataTable>(application, @"[
					{ ""Id"": ""anna"", ""Exclusive"": true },
					{ ""Id"": ""elsa"", ""Exclusive"": true },
					{ ""Id"": ""olaf"", ""Exclusive"": true } ]");
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<EventManager>();
				var inventory = player.GetComponent<Inventory>();
				inventory.AddItem(table["anna"], 1);
				inventory.AddItem(table["olaf"], 1);
				LevelMetadataManager.Target(new LevelInfo(new LevelData { CharacterRankMixing = CharacterRankMixing.Enable }, "Levels/L1.level", LevelType.Main, 1));
				try
				{
					var characters = new GameObject(application.World, "Characters");
					application.World.Root.AddChild(characters);
					characters.AddComponent<CharacterManager>();
					var carousel = new GameObject(application.World, "Carousel");
					characters.AddChild(carousel);
					var settings = carousel.AddComponent<Collection.Settings>();
					settings.Root = carousel;
					var selector = new GameObject(application.World, "Selector");
					characters.AddChild(selector);
					var selectorComponent = selector.AddComponent<CharacterSelector>();
					selectorComponent.CollectionSettings = settings;

					EventManager.Instance.OnLevelStarted();

					Assert.Equal(new[] { "Characteranna", "Characterolaf" }, carousel.Children.Select(c => c.Name));
					Assert.Equal(0, selectorComponent.SelectedIndex);
				}
				finally
				{
					LevelMetadataManager.Target(null);
				}
			});
		}
	}
}
