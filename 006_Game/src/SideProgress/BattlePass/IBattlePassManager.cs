namespace Game.SideProgress.BattlePass
{
	/// <summary>
	/// A battle pass's tiers and their rewards (BattlePassManager).
	/// </summary>
	public interface IBattlePassManager
	{
	}
}
