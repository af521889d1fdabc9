/*
 * Inventory booster of type BoardRearrange, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterRearrange : Booster
	{
		public override BoosterType Type {get {return BoosterType.BoardRearrange;}}
	}
}
