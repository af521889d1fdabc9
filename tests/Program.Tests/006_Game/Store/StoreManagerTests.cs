using System;
using System.IO;
using Game.DataTables;
using Game.Store;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Program.Tests.OnlineServices;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The started store manager takes in the offline store catalogue that the online services
	/// read from the social settings when billing starts, with its promotion; an item's price is
	/// its price in a currency of the game, its old price the regular one the catalogue replaces.
	/// </summary>
	[Collection("Start")]
	public class StoreManagerTests
	{
		[Fact]
		public void TheStoreIsLoadedWithThePromotionOfTheCatalogue()
		{
			string folder = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "Config"));
			File.WriteAllText(Path.Combine(folder, "Config", "snsconfig.json"), @"{ ""promo"": { ""endTime"": ""2031-03-31 23:59:59"", ""description"": ""spring"" },
				""items"": [ { ""item"": ""gems_small"", ""quantity"": 50, ""category"": [""gems""],
				  ""platform"": [ { ""name"": ""AppStore"", ""type"": ""iap"", ""price"": [ { ""currency"": ""USD"", ""price"": 1.99 } ] } ] },
				  { ""item"": ""bombs"", ""quantity"": 3, ""category"": [""boosters""], ""platform"": [ { ""name"": ""Game"", ""type"": ""virtual"",
				    ""price"": [ { ""currency"": ""USD"", ""price"": 0.99 }, { ""currency"": ""GEM"", ""price"": 30 } ], ""priceReplaced"": [ { ""currency"": ""GEM"", ""price"": 45 } ] } ] } ] }");
			StoreManager store = null;
			try
			{
				StartedProgram.Run(folder, application =>
				{
					var ui = new GameObject(application.World, "UI");
					application.World.Root.AddChild(ui);
					store = ui.AddComponent<StoreManager>();
					Assert.False(store.IsLoaded);

					CaptainPlanet.Instance.InitOnlineLibs();
				});
			}
			finally
			{
				Directory.Delete(folder, true);
			}

			Assert.True(store.IsLoaded);
			Assert.Equal("spring", store.offlinePromoData.Description);
			var bombs = store.GetStoreItem("bombs");
			Assert.Equal((CurrencyType.GEM, 30, 45), (bombs.Price.Currency, (int)bombs.Price.Amount, (int)bombs.OldPrice.Amount));
			Assert.Null(store.GetStoreItem("gems_small").Price);
			Assert.Null(store.GetStoreItem("coins"));
		}
	}
}
