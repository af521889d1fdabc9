/*
 * Inventory boosters are told apart by type, and each one's Id is that type's name.
 */
namespace Game.Boosters
{
	using Game.Items;
	
	public abstract partial class Booster : InventoryItemBase
	{
		public abstract BoosterType Type {get;}
		public override string Id {get {return Type.ToString();}}
	}
}
