namespace Game.Boosters
{
	using Game.Components;
	using Game.DataTables;

	/// <summary>
	/// The in-level tools the player unlocks. As with the game's other features (QuestUnlockLevel,
	/// RandomBoosterUnlockLevel ...), the config table's row of the tool's id names its unlock level.
	/// </summary>
	public class Unlockables
	{
		public const string TOOLS_HAMMER = "HammerUnlockLevel";
		public const string TOOLS_ROW_CLEARER = "RowClearerUnlockLevel";
		public const string TOOLS_POWER_CHARGE = "SkillChargeUnlockLevel";

		/// <summary>
		/// The tool's unlock; null when the config table has no row for it.
		/// </summary>
		public UnlockData GetUnlockData(string id)
		{
			var level = Find.First<ConfigDataTable>()?.TryGetValue<int?>(id);
			return level.HasValue ? new UnlockData(level.Value) : null;
		}

		/// <summary>
		/// A tool without unlock data stays locked.
		/// </summary>
		public bool IsLocked(string id) => GetUnlockData(id) == null;
	}
}
