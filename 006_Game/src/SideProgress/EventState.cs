namespace Game.SideProgress
{
	/// <summary>
	/// How far the player has gone through a battle-pass event's end check. Saved by name
	/// (StringEnumConverter), so a renamed state breaks older saves.
	/// </summary>
	public enum EventState
	{
		None,
		Claimed
	}
}
