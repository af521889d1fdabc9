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
	/// The character selector of a level that lets the player choose puts the player's
	/// unlocked characters in its carousel when the level starts, centred on the first (a level
	/// that lets no one choose starts with the first and no carousel), and hands them back when it
	/// ends; the
	/// carousel shows the entries near its centre (the shorter way round when it loops) and lays
	/// them out one apart around it; a character moved out of its preload range comes back with
	/// its own object.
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

					LevelMetadataManager.Target(new LevelInfo(new LevelData { CharacterRankMixing = CharacterRankMixing.Disable }, "Levels/L0.level", LevelType.Main, 1));
					EventManager.Instance.OnLevelStarted();
					Assert.Empty(carousel.Children);

					LevelMetadataManager.Target(new LevelInfo(new LevelData { CharacterRankMixing = CharacterRankMixing.Enable }, "Levels/L1.level", LevelType.Main, 1));
					EventManager.Instance.OnLevelStarted();

					Assert.Equal(new[] { "CharacterannaButton", "CharacterolafButton" }, carousel.Children.Select(c => c.Name));
					Assert.Equal(0, selectorComponent.SelectedIndex);

					// The selector's end hands its characters back: the next carousel makes them anew.
					selector.Destroy();
					Assert.Empty(carousel.Children);
					Assert.False(CharacterFactory.Instance.GetCharacterObject(table["anna"]).Destroyed);
				}
				finally
				{
					LevelMetadataManager.Target(null);
				}
			});
		}

		[Fact]
		public void ALoopingCarouselShowsTheEntriesNearItsCentreAndLaysThemOutAroundIt()
		{
			GameRun.InWorld(application =>
			{
				var carousel = new GameObject(application.World, "Carousel");
				application.World.Root.AddChild(carousel);
				var settings = carousel.AddComponent<Collection.Settings>();
				settings.Root = carousel;
				settings.Loop = true;
				settings.PreloadRange = 5;
				settings.ActiveVisibleRange = 1;
				settings.InactiveVisibleRange = 1;
				var collection = CollectionFactory.Instance.CreateCollection(settings);
				var entries = Enumerable.Range(0, 5).Select(i => new GameObject(application.World, "Entry" + i)).ToList();
				for (int i = 0; i < entries.Count; i++)
					collection.WrapEntry(entries[i], "e" + i);
				int shown = 0;
				collection.OnEntryBecameVisible += entry => shown++;

				collection.Visible = true;
				collection.MoveTo(0, 0.5f);

				Assert.Equal(new[] { true, true, false, false, true }, entries.Select(e => e.Enabled));
				Assert.Equal(3, shown);
				Assert.Equal(0.5f, entries[1].Transform.LocalPosition.x);
				Assert.Equal(-1.5f, entries[4].Transform.LocalPosition.x);

				// Entries moved out of the preload range are put away, and come back with their objects.
				settings.PreloadRange = 1;
				collection.MoveTo(2, 0);
				Assert.Null(collection.GetEntry(0));
				collection.MoveTo(0, 0);
				Assert.Same(entries[0], collection.GetEntry(0));
				Assert.False(entries[4].Destroyed);
			});
		}
	}
}
