using Game.Boosters;
using Game.DataTables;
using Game.Items.AdTokens;
using Game.Online;
using Game.Rewards;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Game.Components
{
    /// <summary>
    /// Hands out a Booster as the reward, with RandomBoosterToken as the price type.
    /// </summary>
    [Component("Components/RandomBoosterRewardGiver")]
    public class RandomBoosterRewardGiver : PricedRewardGiver<RandomBoosterToken, Booster>
	{
		private RewardFacade rewardFacade;
		private OnlineOnlyComponent onlineOnly;
		private ConfigDataTable configDataTable;

		private Booster currentRandomBooster;

		public Booster CurrentRandomBooster
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set
            {
                currentRandomBooster = value;
            }
		}

        private string CurrentRandomBoosterId
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set
            {
                // Candidates come from the comma-separated config entry. For example, "A,B,C"
                // yields three ids, and the booster is drawn from those.
                CurrentRandomBooster = BoosterButtonOverlay.GetRandomBooster(configDataTable["VIDEO_REWARD_BOOSTER_FILTER"].strValue.Split(','));
            }
		}
        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnStart()
		{
			base.OnStart();
			rewardFacade = Find.First<RewardFacade>();
			onlineOnly = GetComponent<OnlineOnlyComponent>();
			configDataTable = Find.First<ConfigDataTable>();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void UseCurrentBooster()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected override void TrackReward(Booster reward)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public RandomBoosterRewardGiver()
		{
		}

		/// <summary>
		/// Asks the game server to use a random booster token; no answer offline.
		/// </summary>
		protected override Task<NetworkMessage> SendUseTokenMessage() =>
			EasyOnlineComponent.Instance?.Send(new NetworkMessage("use_random_booster_token")) ?? Task.FromResult<NetworkMessage>(null);

		/// <summary>
		/// The server's answer lets the token be used: the booster is then drawn among those the
		/// config's filter names. None for an error answer.
		/// </summary>
		protected override Booster ParseReward(NetworkMessage message)
		{
			if (message.GetMessageType() == NetworkMessage.MessageType.ERROR)
				return null;
			CurrentRandomBoosterId = message.GetParam("randomBooster")?.ToString();
			return currentRandomBooster;
		}

		/// <summary>
		/// The booster goes to the player's inventory.
		/// </summary>
		protected override bool AddReward(Booster reward)
		{
			Find.First<Inventories.Inventory>().AddItem(reward, 1);
			return true;
		}
    }
}
