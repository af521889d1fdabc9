namespace Ixtarex.Sequences
{
	/// <summary>
	/// What a block does in a sequence, as the sequence treats it.
	/// </summary>
	public enum BlockCategory
	{
		Action,
		Event,
		Value,
		GetVariable,
		SetVariable,
		Collector,
		Macro,
		State,
		Info,
	}
}
