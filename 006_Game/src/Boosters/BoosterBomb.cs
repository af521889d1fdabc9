/*
 * Inventory booster of type BombStriped, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterBomb : Booster
	{
		public override BoosterType Type {get {return BoosterType.BombStriped;}}
	}
}
