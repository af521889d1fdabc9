using Game.Components;
using Game.Inventories;
using Game.Rewards;
using Game.DataTables;
using Ixtarex.Engine;

#region Game.Rewards

namespace Game.Rewards
{
    /// <summary>
    /// Holds the character data for gold compensation. The inventory is read from the current level
    /// on every access.
    /// </summary>
    public class CharacterGoldCompensating
    {
        private CharacterData characterData;

        public CharacterData CharacterData
        {
            set => characterData = value;
        }

        private Inventory Inventory => Find.First<Inventory>();

        /// <summary>
        /// Pays the character's compensation gold when the player holds the character already;
        /// false, with nothing paid, when the character is new to the player.
        /// </summary>
        public bool TryCompensate(out int goldAmount)
        {
            goldAmount = 0;
            if (!Inventory.Items.ContainsKey(characterData))
                return false;

            goldAmount = characterData.CompensationGoldValue;
            IReward gold = new Currency(CurrencyType.GOLD);
            gold.Receive(goldAmount);
            return true;
        }
    }
}

#endregion
