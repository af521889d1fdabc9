/*
 * Inventory booster of type RocketDiscoBall, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterRocketDiscoBall : Booster
	{
		public override BoosterType Type {get {return BoosterType.RocketDiscoBall;}}
	}
}
