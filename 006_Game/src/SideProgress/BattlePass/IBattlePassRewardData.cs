using Game.Rewards;

namespace Game.SideProgress.BattlePass
{
	/// <summary>
	/// One reward of a battle-pass tier as a data table row gives it (TLELevelData): the pass
	/// fills its tiers two rows at a time, the free reward first and the extra one second.
	/// </summary>
	public interface IBattlePassRewardData
	{
		/// <summary>
		/// Whether the row's reward is a photo; the first row of a pair marks its tier.
		/// </summary>
		bool IsPhotoData { get; }

		QuantifiedReward ToQuantifiedReward();
	}
}
