using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Rewards;
using Game.Scripts.Events;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A character given as a reward is unlocked once: it joins the player's inventory and the
	/// event hub tells the listeners (the campaign, started by the player's progression, among
	/// them); given again, it pays the character's compensation gold instead.
	/// </summary>
	[Collection("Start")]
	public class CharacterRewardTests
	{
		[Fact]
		public void ARewardedCharacterIsUnlockedOnceAndAgainPaysItsGold()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<CharacterDataTable>(application, @"[
					{ ""Id"": ""elsa"", ""CompensationGoldValue"": 40 },
					{ ""Id"": ""olaf"", ""CompensationGoldValue"": 10 } ]");
				DataTableTests.AddTable<CampaignDataTable>(application, "[]");
				DataTableTests.AddTable<NarrativeDataTable>(application, "[]");
				var player = RewardFacadeTests.AddPlayer(application);
				var events = player.AddComponent<EventManager>();
				player.AddComponent<Progression>();
				var economy = player.AddComponent<Economy>();
				player.AddComponent<CharacterRewardManager>();
				player.AddComponent<RewardFacade>();
				int heard = 0;
				events.OnCharacterUnlocked += character => heard++;
				IReward reward = new CharacterReward { CharacterId = "elsa" };

				reward.Receive(1);
				Assert.Equal(new[] { "elsa" }, table.Unlocked.Select(character => character.Id));
				Assert.Equal(1, heard);
				Assert.Equal(0, economy.GetBalance(CurrencyType.GOLD));

				reward.Receive(1);
				Assert.Equal(1, (int)player.GetComponent<Inventory>().Items[table["elsa"]]);
				Assert.Equal(1, heard);
				Assert.Equal(40, economy.GetBalance(CurrencyType.GOLD));
			});
		}
	}
}
