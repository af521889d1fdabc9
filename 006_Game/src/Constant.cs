namespace Game
{
	/// <summary>
	/// Names of the sequence nodes the game triggers.
	/// </summary>
	public static class Constant
	{
		public const string TRIGGER_OPEN_EVENT_TIME_HERO_SCENE = "TRIGGER_OPEN_EVENT_TIME_HERO_SCENE";
	}
}
