namespace Game.SideProgress.BattlePass
{
	/// <summary>
	/// The kind of pass an event offers.
	/// </summary>
	public enum BattlePassType
	{
		Classic400
	}
}
