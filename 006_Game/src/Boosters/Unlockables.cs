namespace Game.Boosters
{
	using System.Linq;
	using Game.Components;
	using Game.DataTables;

	/// <summary>
	/// The in-level tools the player unlocks. A tool unlocks with its tutorial: the tutorials
	/// table's enabled row of the tool's id names the level.
	/// </summary>
	public class Unlockables
	{
		public const string TOOLS_HAMMER = "HammerTuto";
		public const string TOOLS_ROW_CLEARER = "RowClearerTuto";
		public const string TOOLS_POWER_CHARGE = "SkillChargeTuto";

		/// <summary>
		/// The tool's unlock; null when no enabled tutorial row names a level for it.
		/// </summary>
		public UnlockData GetUnlockData(string id)
		{
			var row = Find.First<TutorialsDataTable>()?.Tutorials?.FirstOrDefault(tutorial => tutorial.Id == id && tutorial.Enabled);
			return row != null && int.TryParse(row.Level, out var level) ? new UnlockData(level) : null;
		}

		/// <summary>
		/// A tool without unlock data stays locked.
		/// </summary>
		public bool IsLocked(string id) => GetUnlockData(id) == null;
	}
}
