/*
 * Inventory booster of type RocketHorizontal, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterRocket : Booster
	{
		public override BoosterType Type {get {return BoosterType.RocketHorizontal;}}
	}
}
