namespace Game.Online
{
	/// <summary>
	/// The kind of game a level start or end message reports.
	/// </summary>
	public enum game_type
	{
		Free,
		Campaign,
		Challenge,
		Event
	}
}
