/*
 * Inventory booster of type BombDiscoBall, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterBombDiscoBall : Booster
	{
		public override BoosterType Type {get {return BoosterType.BombDiscoBall;}}
	}
}
