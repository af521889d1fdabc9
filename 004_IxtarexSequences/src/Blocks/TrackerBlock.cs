namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// A block that only records that the flow went through it.
	/// </summary>
	[SequenceBlock("Tracker", "Info")]
	public class TrackerBlock : ActionBlock
	{
		public int Count { get; private set; }

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			Count++;
		}
	}
}
