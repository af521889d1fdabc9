/*
 * Inventory booster of type ColumnClearer, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterColumnClearer : Booster
	{
		public override BoosterType Type {get {return BoosterType.ColumnClearer;}}
	}
}
