namespace Game
{
	/// <summary>
	/// The random streams that Random keeps, each with its own generator.
	/// </summary>
	public enum RandomType
	{
		Default,
	}
}
