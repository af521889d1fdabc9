namespace SpaceShooter
{
	/// <summary>
	/// The player's pin counts that PlayerSave reads when it loads: a streak counts as won when
	/// more pins were spent than were last lost.
	/// </summary>
	public static class GameUtils
	{
		public static class Player
		{
			public static class Inventory
			{
				public static int MaxPinCountSpent;
				public static int LastPinsLost;
			}
		}
	}
}
