using System;
using System.Linq;
using Ixtarex.CaptainPlanet;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.OnlineServices
{
	/// <summary>
	/// C02: the offline store catalogue and its price rules.
	/// </summary>
	public class OfflineStoreTests
	{
		[Fact]
		public void CatalogueKeepsPricedItemsOnly()
		{
			var store = new OfflineStoreData(JObject.Parse(@"{
				""promo"": { ""endTime"": ""2031-03-31 23:59:59"", ""description"": ""spring"" },
				""items"": [
					{ ""item"": ""gems_small"", ""quantity"": 50, ""inPromo"": 1, ""category"": [""gems""],
					  ""platform"": [ { ""name"": ""AppStore"", ""type"": ""iap"",
						""price"": [ { ""currency"": ""USD"", ""price"": 1.99 }, { ""currency"": ""EUR"", ""price"": 0 } ] },
						{ ""name"": ""Sandbox"", ""type"": ""sandbox"", ""env"": ""test"", ""price"": [ { ""currency"": ""USD"", ""price"": 0 } ] } ] },
					{ ""item"": ""free_only"", ""quantity"": 1, ""category"": [],
					  ""platform"": [ { ""name"": ""AppStore"", ""type"": ""iap"", ""price"": [ { ""currency"": ""USD"", ""price"": 0 } ] } ] },
					{ ""item"": ""no_price"", ""quantity"": 1, ""category"": [],
					  ""platform"": [ { ""name"": ""AppStore"", ""type"": ""iap"", ""price"": [ { ""currency"": ""USD"" } ] } ] },
					{ ""item"": ""bundle"", ""quantity"": 1, ""category"": [""packs""], ""bundleItems"": [ { ""item"": ""coins"", ""quantity"": 10 } ],
					  ""platform"": [ { ""name"": ""AppStore"", ""type"": ""iap"", ""price"": [ { ""currency"": ""USD"", ""price"": 4.99 } ] } ] }
				] }"));

			Assert.Equal(new DateTime(2031, 3, 31, 23, 59, 59, DateTimeKind.Utc), store.PromoData.EndTime);
			Assert.Equal(new[] { "gems_small", "bundle" }, store.Items.Select(i => i.Name));
			Assert.True(store.Items[1].IsBundle);
			var item = store.Items[0];
			Assert.True(item.HasPromo);
			Assert.False(item.IsBundle);
			var billing = Assert.Single(item.BillingMethods);
			Assert.Equal("iap", billing.Type);
			var price = Assert.Single(billing.ItemPrices);
			Assert.Equal(("USD", 1.99), (price.Currency, price.Price));
		}

		[Fact]
		public void MalformedPromoDateReadsAsMinValue()
		{
			var store = new OfflineStoreData(JObject.Parse(@"{ ""promo"": { ""endTime"": ""31/03/2031"" }, ""items"": [] }"));
			Assert.Equal(DateTime.MinValue, store.PromoData.EndTime);
			Assert.Empty(store.Items);
		}
	}
}
