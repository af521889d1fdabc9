namespace Game.Tutorials
{
	/// <summary>
	/// The numbered tutorials of the post-progress levels, in two numberings: a tutorial's ID is
	/// "Tutorial" and its number, and the next ones follow it.
	/// </summary>
	public enum TutorialType
	{
		Tutorial10003 = 10003,
		Tutorial100003 = 100003,
	}
}
