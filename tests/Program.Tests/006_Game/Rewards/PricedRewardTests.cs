using System.Threading.Tasks;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Items.AdTokens;
using Game.Online;
using Game.Rewards;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A reward bought with a token (the lottery's and the random booster's way): the token
	/// is spent only once the server's answer gives a reward.
	/// </summary>
	[Collection("Start")]
	public class PricedRewardTests
	{
		/// <summary>
		/// A giver whose server answers with the message it is given, named after the character it
		/// gives.
		/// </summary>
		class CharacterForToken : PricedRewardGiver<LotteryToken, CharacterData>
		{
			public NetworkMessage Answer;
			public bool Keeps = true;
			public int Tracked;

			public Task<CharacterData> Buy() => GiveRewardWithPrice(new LotteryToken());

			protected override Task<NetworkMessage> SendUseTokenMessage() => Task.FromResult(Answer);

			protected override CharacterData ParseReward(NetworkMessage message) =>
				message.Name == "" ? null : new CharacterData { Id = message.Name };

			protected override bool AddReward(CharacterData reward)
			{
				if (Keeps)
					Find.First<Inventory>().AddItem(reward);
				return Keeps;
			}

			protected override void TrackReward(CharacterData reward) => Tracked++;
		}

		[Fact]
		public void TheTokenIsSpentOnlyWhenTheServersAnswerGivesAReward()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var inventory = player.GetComponent<Inventory>();
				var giver = player.AddComponent<CharacterForToken>();
				inventory.AddItem(new LotteryToken(), 2);

				Assert.Null(giver.Buy().Result);
				giver.Answer = new NetworkMessage("");
				Assert.Null(giver.Buy().Result);
				Assert.Equal(2, (int)inventory.Items[new LotteryToken()]);

				giver.Answer = new NetworkMessage("hero");
				Assert.Equal("hero", giver.Buy().Result.Id);
				Assert.Equal(1, (int)inventory.Items[new LotteryToken()]);
				Assert.Equal(1, (int)inventory.Items[new CharacterData { Id = "hero" }]);

				giver.Keeps = false;
				Assert.Null(giver.Buy().Result);
				Assert.False(inventory.Items.ContainsKey(new LotteryToken()));
				Assert.Equal(1, giver.Tracked);
			});
		}
	}
}
