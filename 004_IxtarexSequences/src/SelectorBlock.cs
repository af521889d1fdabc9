#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Registered under the "Behaviour Tree/Composite" category, like SequencerBlock.
	/// </summary>
	[SequenceBlock("Selector", "Behaviour Tree/Composite")]
	public class SelectorBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public SelectorBlock()
		{
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		/// <summary>
		/// Finishes on the first call without touching input or context.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.finished = true;
		}
	}
}
