namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// A block that only counts the flows that go through it.
	/// </summary>
	[SequenceBlock("Tracker", "Info")]
	public class TrackerBlock : ActionBlock
	{
		Connection inConnection;
		Connection outConnection;

		public int Count { get; private set; }

		public override void Init()
		{
			inConnection = new Connection("In", this, ConnectionType.EventIn);
			outConnection = new Connection("Out", this, ConnectionType.EventOut);
			AddConnection(inConnection);
			AddConnection(outConnection);
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			Count++;
			result.Set(outConnection);
		}
	}
}
