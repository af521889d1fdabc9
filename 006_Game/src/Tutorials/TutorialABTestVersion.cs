namespace Game.Tutorials
{
	/// <summary>
	/// The version of the tutorials that the player's A/B test gives: the tutorial lists A and B,
	/// and the tutorial data's V2 rows.
	/// </summary>
	public enum TutorialABTestVersion
	{
		A,
		B,
		V2,
	}
}
