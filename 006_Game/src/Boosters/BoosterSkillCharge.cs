/*
 * Inventory booster of type SkillCharge, whose name the base returns as Id.
 */
namespace Game.Boosters
{
	public partial class BoosterSkillCharge : Booster
	{
		public override BoosterType Type {get {return BoosterType.SkillCharge;}}
	}
}
