using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Online;
using Game.Rewards;
using Game.SaveData;
using Newtonsoft.Json.Linq;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// The server's inbox mail: gold the server adds is paid at once to the player's balance, a data-center gift
	/// is kept unclaimed for the player to claim.
	/// </summary>
	[Collection("Start")]
	public class InboxTests
	{
		static NetworkMessage Mail(string mail)
		{
			var message = new NetworkMessage();
			foreach (var field in JObject.Parse(mail).Properties())
				message.SetParam(field.Name, field.Value);
			return message;
		}

		[Fact]
		public void AddedGoldIsPaidAtOnceAndADataCenterGiftWaitsUnclaimed()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var economy = player.AddComponent<Economy>();
				player.AddComponent<RewardFacade>();
				var inbox = player.AddComponent<Inbox>();
				economy.SaveData.CurrencyAmount = new Dictionary<CurrencyType, Pint> { [CurrencyType.GOLD] = 10 };

				inbox.ReadInboxHandler(Mail(@"{ ""type"": ""TunaAdd"", ""mail"": ""m1"", ""data"": ""{\""GOLD\"": 50, \""AVATAR\"": 1}"" }"));
				Assert.Equal(60, (int)economy.SaveData.CurrencyAmount[CurrencyType.GOLD]);
				Assert.Empty(inbox.SystemInbox);

				inbox.ReadInboxHandler(Mail(@"{ ""type"": ""DataCenter"", ""mail"": ""m2"", ""data"": ""{\""GiftID\"": \""g7\"", \""InboxDataID\"": \""d7\""}"" }"));
				var gift = Assert.IsType<DataCenterMessage>(inbox.SystemInbox.Single());
				Assert.Equal(("m2", "g7", "d7", true), (gift.mail, gift.GiftID, gift.DataID, gift.unclaimed));
			});
		}

		/// <summary>
		/// A mail the game server sends as "inbox_read" reaches the inbox, kept under
		/// its id; claiming it by that id marks it claimed and tells the server it was read.
		/// </summary>
		[Fact]
		public void AMailTheServerSendsIsKeptByItsIdAndClaimingItTellsTheServer()
		{
			Inbox inbox = null;
			EasyOnlineSessionTests.Session(root =>
			{
				root.AddComponent<Economy>();
				root.AddComponent<RewardFacade>();
				inbox = root.AddComponent<Inbox>();
			}, new[] { "inbox_read", @"{ ""id"": ""x9"", ""type"": ""DataCenter"", ""mail"": ""sorry"", ""data"": ""{\""GiftID\"": \""g7\"", \""InboxDataID\"": \""d7\""}"" }" }, (online, server) =>
			{
				Assert.Equal("x9", Assert.IsType<DataCenterMessage>(Assert.Single(inbox.SystemInbox)).id);

				inbox.ClaimMessage("x9");
				Assert.False(inbox.SystemInbox[0].unclaimed);
				server.ReadTimeout = 5000;
				var head = new byte[NetworkMessage.k_HeadSize];
				Assert.Equal(head.Length, server.Read(head, 0, head.Length));
				var notice = new byte[System.BitConverter.ToUInt32(head, NetworkMessage.k_HeadPayloadLengthOffset)];
				Assert.Equal(notice.Length, server.Read(notice, 0, notice.Length));
				Assert.Contains("inbox_read", System.Text.Encoding.UTF8.GetString(notice));
				Assert.Contains("x9", System.Text.Encoding.UTF8.GetString(notice));
			});
		}
	}
}
