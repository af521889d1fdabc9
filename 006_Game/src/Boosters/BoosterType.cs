namespace Game.Boosters
{
	/// <summary>
	/// The kinds of booster: the pre-level boosters first (bomb, rocket, disco ball), then the
	/// in-level ones (hammer, row and column clearers, board rearrange, skill charge), the
	/// pre-level combinations and the boosters that events give. NumBoosters is not a booster: slots use it for "none".
	/// The upper-case names are the same values under the spelling some callers use.
	/// </summary>
	public enum BoosterType
	{
		BombStriped,
		RocketHorizontal,
		DiscoBall,
		Hammer,
		RowClearer,
		ColumnClearer,
		BoardRearrange,
		SkillCharge,
		BombDiscoBall,
		RocketBomb,
		RocketDiscoBall,
		RocketBombDiscoBall,
		BOMB,
		LIGHT,
		LINE_BLAST,
		RAINBOW_BLAST,
		Stripe,
		StandardSwapped,
		Rainbow,
		Missile,
		Hand,
		HandPlus,
		ExtraMove,
		DoubleWas,
		NumBoosters,

		HAMMER = Hammer,
		ROW_CLEARER = RowClearer,
		COLUMN_CLEARER = ColumnClearer,
		BOARD_REARRANGE = BoardRearrange,
		SKILL_CHARGE = SkillCharge,
		SKILLCHARGE = SkillCharge,
	}
}
