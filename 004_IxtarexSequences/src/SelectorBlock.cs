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
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		/// <summary>
		/// Runs the blocks linked to its output until one doesn't fail: the selector's result is that
		/// one's, else failure.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			RunChildren(input, result, child => child == BehaviorTreeFlowResult.Failure ? BehaviorTreeFlowResult.Undefined : child);
		}
	}
}
