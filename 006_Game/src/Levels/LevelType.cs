namespace Game.Levels
{
	/// <summary>
	/// The level lines that LevelManager keeps: the campaign (Main), the main-menu scene, endless
	/// random levels, time-limited event levels, the ten daily challenge, the levels after the
	/// campaign (PostProgress), a single level asked for by name (LevelSpecific) and event levels.
	/// SOLO, Single, Twin, Better and Challenge are the level-selector's kinds.
	/// </summary>
	public enum LevelType
	{
		Main,
		MainMenu,
		Random,
		TimeLimited,
		TenDailyChallenge,
		PostProgress,
		LevelSpecific,
		Event,
		SOLO,
		Single,
		Twin,
		Better,
		Challenge,
	}
}
