namespace Game.DataTables
{
	/// <summary>
	/// The kind of a narrative step, read from the narrative table's Type column.
	/// </summary>
	public enum NarrativeStepType
	{
		Action,
		ActionPhase,
		LevelReady,
	}
}
