/*
 * Inventory booster of type RocketBomb, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterRocketBomb : Booster
	{
		public override BoosterType Type {get {return BoosterType.RocketBomb;}}
	}
}
