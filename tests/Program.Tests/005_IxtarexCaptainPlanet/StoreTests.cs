/*
 * Builds OfflineStoreData and IapStoreItem from inline JSON, with no engine or network. It checks
 * which items and prices survive, that the promo end time is read as UTC, how replaced prices and
 * amounts are kept, and how rewards given as an escaped JSON string are read.
 */
using System;
using System.Linq;
using Ixtarex.CaptainPlanet;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.OnlineServices
{
	/// <summary>
	/// The offline store catalogue and its price rules, and one shop offer read from the
	/// store's JSON.
	/// </summary>
	public class StoreTests
	{
		[Fact]
		public void CatalogueKeepsPricedItemsOnly()
		{
			// Traced through the asserts: gems_small keeps only its AppStore USD 1.99 price, so
			// the EUR 0 price and the Sandbox platform, whose only price is 0, are gone. free_only
			// (every price 0) and no_price (no price field) are dropped. bundle is kept, which
			// leaves two items in file order.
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

			// The promo end time has no zone in the JSON, yet it comes back as the same wall-clock
			// time with DateTimeKind.Utc.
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
		public void ABundleOnSaleKeepsItsReplacedPrice()
		{
			var store = new OfflineStoreData(JObject.Parse(@"{ ""items"": [
				{ ""item"": ""bundle_sale"", ""quantity"": 1, ""category"": [""packs""], ""bundleItems"": [ { ""item"": ""coins"", ""quantity"": 10 } ],
				  ""platform"": [ { ""name"": ""AppStore"", ""type"": ""iap"", ""price"": [ { ""currency"": ""USD"", ""price"": 4.99 } ],
					""priceReplaced"": [ { ""currency"": ""USD"", ""price"": 9.99 } ] } ] } ] }"));

			var item = Assert.Single(store.Items);
			Assert.Equal("bundle_sale", item.Name);
			// A priceReplaced list stays beside the ordinary price on the same billing method, so
			// the sale price 4.99 and the struck-out 9.99 are both available.
			var replaced = Assert.Single(Assert.Single(item.BillingMethods).ReplacedPrices);
			Assert.Equal(("USD", 9.99), (replaced.Currency, replaced.Price));
		}

		[Fact]
		public void MalformedPromoDateReadsAsMinValue()
		{
			// A day/month/year string does not throw; the end time falls back to
			// DateTime.MinValue, and the empty items array still gives an empty catalogue.
			var store = new OfflineStoreData(JObject.Parse(@"{ ""promo"": { ""endTime"": ""31/03/2031"" }, ""items"": [] }"));
			Assert.Equal(DateTime.MinValue, store.PromoData.EndTime);
			Assert.Empty(store.Items);
		}

		[Fact]
		public void OfferKeepsNamedBundleEntriesAndReadsSlashedRewards()
		{
			// rewardItems is a string that holds JSON, so it is parsed a second time. After the C#
			// and JSON escapes it reads [{"item":"gems","quantity":5}]. Of the two bundle entries,
			// only booster, which has an itemId, is kept.
			var item = new IapStoreItem(JObject.Parse(@"{
				""entryId"": ""vip_month"", ""label"": ""VIP"", ""subscription"": true, ""itemAmount"": 3, ""regularItemAmount"": 2,
				""billingMethod"": ""iap"",
				""bundleItems"": [ { ""item"": ""booster"", ""itemId"": 72, ""quantity"": 2 }, { ""item"": ""coins"", ""quantity"": 100 } ],
				""rewardItems"": ""[{\\\""item\\\"":\\\""gems\\\"",\\\""quantity\\\"":5}]"" }"), forbidPromo: true);

			Assert.Equal("vip_month", item.EntryId);
			// itemAmount gives Amount (3) and regularItemAmount gives ReplacedAmount (2);
			// ReplacedAmount is nullable, hence .Value.
			Assert.Equal((3, 2), (item.Amount, item.ReplacedAmount.Value));
			Assert.Equal(new[] { 72 }, item.BundleItems.Select(b => b.ItemId));
			var reward = Assert.Single(item.SubscriptionRewards);
			Assert.Equal(("gems", 5), (reward.Item, reward.Quantity));
			Assert.True(item.ForbidPromo);
		}

		[Fact]
		public void MalformedOffersFail()
		{
			// An unknown billing method makes the constructor itself throw ArgumentException, so
			// no half-built offer is returned.
			Assert.Throws<ArgumentException>(() => new IapStoreItem(JObject.Parse(@"{ ""billingMethod"": ""cheque"" }")));
		}

		[Fact]
		public void AnOfferWithAnAmountButNoRegularAmountKeepsItsAmountAndNoReplacedOne()
		{
			// With regularItemAmount absent, ReplacedAmount stays null rather than defaulting to 0
			// or to Amount.
			var item = new IapStoreItem(JObject.Parse(@"{ ""entryId"": ""gems_small"", ""itemAmount"": 3 }"));

			Assert.Equal("gems_small", item.EntryId);
			Assert.Equal(3, item.Amount);
			Assert.Null(item.ReplacedAmount);
		}
	}
}
