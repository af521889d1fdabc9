/*
 * Buys a reward from the server, paying one inventory item as its price. A subclass supplies four
 * steps: sending the use-token message, parsing the reply, adding the reward and tracking it.
 * GiveRewardWithPrice runs these steps in that order and awaits the network before it touches the
 * inventory. OnStart must have run first, because it caches the Inventory that the price is
 * removed from.
 */
using System;
using System.Threading.Tasks;
using Game.Components;
using Game.Inventories;
using Game.Items;
using Game.Online;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Game.Online.NetworkMessagePacking;

namespace Game.Rewards
{
    public abstract class PricedRewardGiver<TPrice, TReward> : Component, IFastAccess
        where TPrice : IInventoryItem, new()
        where TReward : class
    {
        private Inventory inventory;

        public override void OnStart()
        {
            inventory = Find.First<Inventory>();
        }

        protected async Task<TReward> GiveRewardWithPrice(TPrice price)
        {
            NetworkMessage message = await SendUseTokenMessage();
            TReward reward = await GetRewardFromNetwork(message);
            if (reward == null)
            {
                return null;
            }

            // This line is reached only with a non-null parsed reward, so a request or parse that
            // yields nothing leaves the price in the inventory.
            inventory.RemoveItem(price);
            bool success = AddReward(reward);
            if (!success)
            {
                return null;
            }

            TrackReward(reward);

            return reward;
        }

        protected abstract Task<NetworkMessage> SendUseTokenMessage();
        protected abstract TReward ParseReward(NetworkMessage message);
        protected abstract bool AddReward(TReward reward);
        protected abstract void TrackReward(TReward reward);

        private async Task<TReward> GetRewardFromNetwork(NetworkMessage message)
        {
            return await Unpack(message, ParseReward);
        }

        /// <summary>
        /// The reward bought with one item of the price (GiveRewardWithPrice), as the video ad
        /// sequence asks for it.
        /// </summary>
        public Task<TReward> GetProduct() => GiveRewardWithPrice(new TPrice());
    }
}
