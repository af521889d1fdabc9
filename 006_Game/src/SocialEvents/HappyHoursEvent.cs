namespace Game.SocialEvents
{
	/// <summary>
	/// A timed event whose scoring listens to the game only while the game's time runs in a level.
	/// </summary>
	public abstract class HappyHoursEvent : SocialEvent
	{
	}
}
