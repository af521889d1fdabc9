namespace Game.SideProgress.BattlePass
{
	/// <summary>
	/// Where a battle-pass reward slot is: unlocked and waiting, claimed, or left when the event
	/// ended, unclaimed and then claimed without a grant.
	/// </summary>
	public enum RewardState
	{
		UNLOCKED,
		CLAIMED,
		ENDED_UNCLAIMED,
		ENDED_CLAIMED,
	}
}
