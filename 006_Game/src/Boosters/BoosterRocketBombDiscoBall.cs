/*
 * Inventory booster of type RocketBombDiscoBall, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterRocketBombDiscoBall : Booster
	{
		public override BoosterType Type {get {return BoosterType.RocketBombDiscoBall;}}
	}
}
