/*
 * Inventory booster of type RowClearer, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterRowClearer : Booster
	{
		public override BoosterType Type {get {return BoosterType.RowClearer;}}
	}
}
