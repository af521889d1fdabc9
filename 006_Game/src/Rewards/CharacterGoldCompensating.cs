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
    }
}

#endregion
