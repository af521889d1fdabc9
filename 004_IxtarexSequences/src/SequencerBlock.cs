#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Registered under the "Behaviour Tree/Composite" category, like SelectorBlock.
	/// </summary>
	[SequenceBlock("Sequencer", "Behaviour Tree/Composite")]
	public class SequencerBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public SequencerBlock()
		{
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		/// <summary>
		/// Runs the blocks linked to its output until one doesn't succeed: the sequencer's result is
		/// that one's, else success.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			RunChildren(input, result, child => child == BehaviorTreeFlowResult.Success ? BehaviorTreeFlowResult.Undefined : child);
		}
	}
}
