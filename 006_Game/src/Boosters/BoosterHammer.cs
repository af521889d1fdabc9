/*
 * Inventory booster of type Hammer, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterHammer : Booster
	{
		public override BoosterType Type {get {return BoosterType.Hammer;}}
	}
}
