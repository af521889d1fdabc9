namespace Game.SocialEvents
{
	/// <summary>
	/// The language an event template text is read for; None holds the template's global texts.
	/// </summary>
	public enum LanguageCode
	{
		None
	}
}
