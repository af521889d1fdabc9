/*
 * Lazily created shared inventory item, identified by the constant name, passed as the source when
 * piggy bank hard currency is credited.
 */
using Game.Items;

namespace Game.Components.PiggyBank
{
    public class PiggyBankItem : InventoryItemBase
    {
        public const string Name = "PiggyBank";

        public override string Id => Name;

        private static PiggyBankItem instance;

        public static PiggyBankItem Instance => instance ?? (instance = new PiggyBankItem());
    }
}
