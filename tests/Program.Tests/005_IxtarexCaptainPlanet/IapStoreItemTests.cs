using System;
using System.Linq;
using Ixtarex.CaptainPlanet;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.OnlineServices
{
	/// <summary>
	/// C02: one shop offer read from the store's JSON.
	/// </summary>
	public class IapStoreItemTests
	{
		[Fact]
		public void OfferKeepsNamedBundleEntriesAndReadsSlashedRewards()
		{
			var item = new IapStoreItem(JObject.Parse(@"{
				""entryId"": ""vip_month"", ""label"": ""VIP"", ""subscription"": true, ""itemAmount"": 3, ""regularItemAmount"": 2,
				""billingMethod"": ""iap"",
				""bundleItems"": [ { ""item"": ""booster"", ""itemId"": 72, ""quantity"": 2 }, { ""item"": ""coins"", ""quantity"": 100 } ],
				""rewardItems"": ""[{\\\""item\\\"":\\\""gems\\\"",\\\""quantity\\\"":5}]"" }"), forbidPromo: true);

			Assert.Equal("vip_month", item.EntryId);
			Assert.Equal((3, 2), (item.Amount, item.ReplacedAmount.Value));
			Assert.Equal(new[] { 72 }, item.BundleItems.Select(b => b.ItemId));
			var reward = Assert.Single(item.SubscriptionRewards);
			Assert.Equal(("gems", 5), (reward.Item, reward.Quantity));
			Assert.True(item.ForbidPromo);
		}

		[Fact]
		public void MalformedOffersFail()
		{
			Assert.Throws<ArgumentException>(() => new IapStoreItem(JObject.Parse(@"{ ""billingMethod"": ""cheque"" }")));
			Assert.Throws<ArgumentNullException>(() => new IapStoreItem(JObject.Parse(@"{ ""itemAmount"": 3 }")));
		}
	}
}
