namespace enums
{
	/// <summary>
	/// Where a reward of the level comes from. PointsBoard: the action points carried over on the
	/// board; None: any other source.
	/// </summary>
	public enum GameSource
	{
		None,
		PointsBoard,
	}
}
