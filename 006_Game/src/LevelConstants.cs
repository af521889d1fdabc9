namespace Game
{
	/// <summary>
	/// Names of the board's tile kinds as the skill tables write them, and the delimiters of a
	/// table's target text ("target_subtarget:chance").
	/// </summary>
	public static class LevelConstants
	{
		public const char REQUIREMENT_ID_DELIMITER = ':';
		public const char REQUIREMENT_VALUE_DELIMITER = '_';

		public const string TILE_STRIPPED = "Striped";
		public const string TILE_BOMB = "Bomb";
		public const string TILE_WRAPPED = "Wrapped";
		public const string TILE_ROCKET = "Rocket";
		public const string TILE_BUTTERFLY = "Butterfly";

		/// <summary>
		/// The ball colours, as Utils.BallColorUtils.BallColor names them.
		/// </summary>
		public static readonly string[] TILE_GROUP_RED_TO_BLUE = { "Red", "Blue", "Green", "Purple", "Orange", "Yellow" };
		public static readonly string[] TILE_GROUP_VERTICAL_AND_HORIZONTAL = { "RocketVertical", "RocketHorizontal" };
		public static readonly string[] TILE_GROUP_BOMB_ROCKET_WRAP_BUTTERFLY = { TILE_BOMB, TILE_ROCKET, TILE_WRAPPED, TILE_BUTTERFLY };
	}
}
