/*
 * Inventory booster of type DiscoBall, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterDiscoBall : Booster
	{
		public override BoosterType Type {get {return BoosterType.DiscoBall;}}
	}
}
